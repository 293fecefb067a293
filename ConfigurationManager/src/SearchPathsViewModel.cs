/*
 * Edits a search path setting held either as a separator-delimited list of folders or as the name
 * of a text file with one folder per line. The constructor decides which form the incoming string
 * is. The commands add and remove folders or pick a search file, and the indexer validates the
 * file name. In file mode, OnOK writes the list to the file before setting DialogResult; GetPaths
 * then returns either the file name or the joined list.
 */
using ConfigurationManager.MVVM;
using ConfigurationManager.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
    {
    class SearchPathsViewModel : PropertyNotifyBase, IDataErrorInfo
        {
        #region Data Members
        private RelayCommand _fileCommand;
        private RelayCommand _addCommand;
        private RelayCommand _removeCommand;
        private RelayCommand _okCommand;
        /// <summary>
        /// The folder list shown in the view. In file mode it holds the file's lines, and
        /// SaveSearchFile writes it back.
        /// </summary>
        private ObservableCollection<string> _searchPaths = new ObservableCollection<string>();
        private bool? _dialogResult;
        private string _selectedPath;
        private bool _useSearchFile;
        private string _searchFile;
        /// <summary>
        /// Start folder for the next browse dialog. It begins as the current directory and then
        /// becomes the parent of the folder added last.
        /// </summary>
        private string _lastPath;
        #endregion
        #region Properties
        public SearchPathsViewModel (string paths)
            {
            if (string.IsNullOrWhiteSpace (paths))
                {
                _useSearchFile = false;
                }
            else
                {
                // A string that contains Path.PathSeparator (';' on Windows) or names an existing
                // folder is treated as a list. "C:\a;C:\b" gives two entries, and an existing
                // "C:\a" alone gives one. Anything else is taken as a search file name.
                if (paths.Contains (Path.PathSeparator.ToString()) || Directory.Exists (paths))
                    {
                    _useSearchFile = false;
                    foreach (string p in paths.Split (Path.PathSeparator))
                        _searchPaths.Add (p);
                    }
                else
                    {
                    // Goes through the setter so an existing file is read into the list.
                    // _useSearchFile is set only after that.
                    this.SearchFile = paths;
                    _useSearchFile = true;
                    }
                }
            _lastPath = Environment.CurrentDirectory;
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

        public ObservableCollection<string> SearchPaths
            {
            get { return _searchPaths; }
            }

        public string SelectedPath
            {
            get { return _selectedPath; }
            set
                {
                _selectedPath = value;
                OnPropertyChanged ("SelectedPath");
                }
            }

        public bool UseSearchFile
            {
            get { return _useSearchFile; }
            set
                {
                // Notifies only when the value actually changes.
                if (_useSearchFile != value)
                    {
                    _useSearchFile = value;
                    OnPropertyChanged ("UseSearchFile");
                    }
                }
            }

        public string SearchFile
            {
            get { return _searchFile; }
            set
                {
                _searchFile = value;
                // Loading replaces the current list with the file's contents. A name that does not
                // exist yet keeps the current list, so it can be saved to a new file on OK.
                if (File.Exists (_searchFile))
                    {
                    LoadSearchFile();
                    }
                OnPropertyChanged ("SearchFile");
                }
            }

        #endregion

        #region Commands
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
                    _removeCommand = new RelayCommand (param => OnRemove(), param => (_selectedPath != null));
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
        #endregion
        #region Configuration

        public string GetPaths()
            {
            if (_useSearchFile)
                {
                return _searchFile;
                }
            else
                {
                // In list mode, returns the entries joined with Path.PathSeparator, or an empty
                // string when the list is empty.
                return string.Join (Path.PathSeparator.ToString(), _searchPaths);
                }
            }
        #endregion
        #region Command Handlers

        private void OnAdd()
            {
            string searchPath = _lastPath;
            if (DialogService.ShowBrowsePathDialog ("Select Existing Path", ref searchPath) == true)
                {
                _searchPaths.Add (searchPath);
                // Makes the next browse start at the parent of the folder just added.
                _lastPath = Path.GetDirectoryName (searchPath);
                }
            }

        private void OnRemove()
            {
            // After removal, selects the item now at the same index, or the new last item when the
            // last one was removed. Removing c from a,b,c selects b. If the list becomes empty,
            // SelectedPath is left as it was.
            int index = _searchPaths.IndexOf (_selectedPath);
            _searchPaths.RemoveAt (index);
            if (_searchPaths.Count > 0)
                {
                if (index == _searchPaths.Count)
                    index--;
                this.SelectedPath = _searchPaths[index];
                }
            }

        private void OnFile()
            {
            // The dialog starts from the current file name. An accepted name goes through the
            // SearchFile setter, which loads the file if it exists.
            string fileName = _searchFile;
            bool? result = DialogService.ShowOpenFileDialog ("Select Search Path File", ref fileName);
            if (result == true)
                {
                this.SearchFile = fileName;
                }
            }

        /// <summary>
        /// Writes the list to the search file before closing, so the file matches what was shown
        /// when the dialog is accepted. While the search file name is not valid the dialog stays
        /// open.
        /// </summary>
        private void OnOK()
            {
            // The indexer returns non-null text only when there is a validation error.
            if (this["SearchFile"] != null)
                return;
            if (_useSearchFile)
                SaveSearchFile();
            this.DialogResult = true;
            }
        #endregion
        #region IDataErrorInfo Implementation
        public string Error
            {
            get;
            private set;
            }

        /// <summary>
        /// Validates only "SearchFile", and only in file mode; any other name returns null. It
        /// rejects a blank name, a name that is an existing folder, or a name whose file and parent
        /// folder are both missing. So a new file in an existing folder passes and is created on
        /// OK. Error is updated and notified only when the result changes.
        /// </summary>
        public string this[string propertyName]
            {
            get
                {
                string error = null;
                if (propertyName == "SearchFile")
                    {
                    if (_useSearchFile)
                        {
                        if (String.IsNullOrWhiteSpace (_searchFile))
                            {
                            error = "Specify the full name for the search path file.";
                            }
                        else if (Directory.Exists (_searchFile) || ((!File.Exists (_searchFile)) && (!Directory.Exists (Path.GetDirectoryName (_searchFile)))))
                            {
                            error = "The file name entered is not valid";
                            }
                        }
                    }
                if (this.Error != error)
                    {
                    this.Error = error;
                    OnPropertyChanged ("Error");
                    }
                return error;
                }
            }


        #endregion
        #region Private Methods
        private void LoadSearchFile()
            {
            if (File.Exists (_searchFile))
                {
                _searchPaths.Clear();
                string input;
                // Opens the file read-only while letting others read it. Blank and whitespace-only
                // lines are skipped; other lines are kept without trimming.
                using (FileStream stream = new FileStream (_searchFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader reader = new StreamReader (stream))
                    {
                    while ((input = reader.ReadLine()) != null)
                        {
                        if (!string.IsNullOrWhiteSpace (input))
                            _searchPaths.Add (input);
                        }
                    }
                }
            }

        private void SaveSearchFile()
            {
            // FileMode.Create makes the file or empties an existing one, and no other access is
            // shared while writing. Each entry goes on its own line.
            using (FileStream stream = new FileStream (_searchFile, FileMode.Create, FileAccess.Write, FileShare.None))
            using (StreamWriter writer = new StreamWriter (stream))
                {
                foreach (string path in _searchPaths)
                    {
                    writer.WriteLine (path);
                    }
                }
            }
        #endregion
        }
    }
