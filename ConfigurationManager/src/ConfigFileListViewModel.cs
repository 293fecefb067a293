/*
 * Edits a list of file names kept in a text file, one name a line. Setting ListFile reads an
 * existing file into Files. Add and Remove change only the in-memory list, and the File command
 * picks another list file through the same setter. OK writes Files to ListFile and only then sets
 * DialogResult, which closes the window; when the target folder is missing, OK does nothing and
 * the dialog stays open.
 */
using ConfigurationManager.MVVM;
using ConfigurationManager.Services;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
    {
    /// <summary>
    /// Edits a list file, which holds one file name a line. ListFile is the dialog's result.
    /// </summary>
    class ConfigFileListViewModel : PropertyNotifyBase
        {
        private readonly string _filter;
        private readonly string _title;
        private readonly ObservableCollection<string> _files = new ObservableCollection<string>();
        private string _listFile;
        private string _selectedFile;
        private bool? _dialogResult;
        private RelayCommand _addCommand;
        private RelayCommand _removeCommand;
        private RelayCommand _fileCommand;
        private RelayCommand _okCommand;

        public ConfigFileListViewModel (string filter, string title, string listFile)
            {
            _filter = filter;
            _title = title;
            // Goes through the setter so that a list file which already exists is read at once.
            ListFile = listFile;
            }

        public bool? DialogResult
            {
            get { return _dialogResult; }
            set
                {
                _dialogResult = value;
                OnPropertyChanged ("DialogResult");
                }
            }

        public string Title
            {
            get { return _title; }
            }

        /// <summary>
        /// Choosing an existing file replaces the list with its contents; a new name keeps the
        /// list, to be written to that file by OK.
        /// </summary>
        public string ListFile
            {
            get { return _listFile; }
            set
                {
                _listFile = value;
                // A name that does not exist yet keeps the current entries, so OK can save them
                // under the new name.
                if (File.Exists (_listFile))
                    {
                    // Clearing first keeps entries of an earlier list file from mixing with this
                    // one.
                    _files.Clear();
                    foreach (string line in File.ReadAllLines (_listFile))
                        {
                        // Blank and whitespace-only lines are dropped. Other lines are kept
                        // untrimmed, and duplicates are kept.
                        if (!string.IsNullOrWhiteSpace (line))
                            _files.Add (line);
                        }
                    }
                OnPropertyChanged ("ListFile");
                }
            }

        public ObservableCollection<string> Files
            {
            get { return _files; }
            }

        public string SelectedFile
            {
            get { return _selectedFile; }
            set
                {
                _selectedFile = value;
                OnPropertyChanged ("SelectedFile");
                }
            }

        public ICommand AddCommand
            {
            get
                {
                if (_addCommand == null)
                    {
                    _addCommand = new RelayCommand (param => OnAdd());
                    }
                return _addCommand;
                }
            }

        public ICommand RemoveCommand
            {
            get
                {
                if (_removeCommand == null)
                    {
                    // ObservableCollection.Remove drops only the first entry equal to the
                    // selection. The command is disabled while nothing is selected, and
                    // CommandManager re-checks that.
                    _removeCommand = new RelayCommand (param => _files.Remove (_selectedFile), param => (_selectedFile != null));
                    }
                return _removeCommand;
                }
            }

        public ICommand FileCommand
            {
            get
                {
                if (_fileCommand == null)
                    {
                    _fileCommand = new RelayCommand (param => OnFile());
                    }
                return _fileCommand;
                }
            }

        public ICommand OKCommand
            {
            get
                {
                if (_okCommand == null)
                    {
                    _okCommand = new RelayCommand (param => OnOK());
                    }
                return _okCommand;
                }
            }

        private void OnAdd()
            {
            string fileName = null;
            // The chosen file must exist. Cancelling leaves the list unchanged, and a name already
            // in the list is added again.
            if (DialogService.ShowOpenFileDialog (_title, ref fileName, true, _filter) == true)
                _files.Add (fileName);
            }

        private void OnFile()
            {
            string fileName = _listFile;
            // Existence is not checked here, so a new name can be typed. The list is then kept for
            // OK to write to that name.
            if (DialogService.ShowOpenFileDialog ("Select List File", ref fileName, false) == true)
                ListFile = fileName;
            }

        private void OnOK()
            {
            // An empty name, or one whose folder does not exist, returns without writing and
            // leaves the dialog open.
            if (string.IsNullOrWhiteSpace (_listFile) || !Directory.Exists (Path.GetDirectoryName (_listFile)))
                return;
            // Overwrites the whole file with the current entries.
            File.WriteAllLines (_listFile, _files);
            // Set after the write, so the window closes only once the list is saved.
            DialogResult = true;
            }
        }
    }
