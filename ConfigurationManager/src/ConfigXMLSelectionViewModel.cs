/*
 * Exposes a ConfigXMLSelectionModel to a selection dialog. Templates and SelectedTemplate pass
 * straight through to the model, so a choice made in the view is stored in the model itself. OK
 * sets DialogResult to true, which closes the window, and the caller reads the chosen path from
 * TemplateFile.
 */
using ConfigurationManager.Model;
using ConfigurationManager.MVVM;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
    {
    /// <summary>
    /// View model for choosing one XML template among those of its folder.
    /// </summary>
    class ConfigXMLSelectionViewModel : PropertyNotifyBase
        {
        private readonly ConfigXMLSelectionModel _model;
        private bool? _dialogResult;
        private RelayCommand _okCommand;

        public ConfigXMLSelectionViewModel (ConfigXMLSelectionModel model)
            {
            _model = model;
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

        public List<FileInfo> Templates
            {
            get { return _model.Templates; }
            }

        public FileInfo SelectedTemplate
            {
            get { return _model.SelectedTemplate; }
            set
                {
                // Writes into the model passed in, so whoever holds that model sees the choice as
                // well.
                _model.SelectedTemplate = value;
                OnPropertyChanged ("SelectedTemplate");
                }
            }

        /// <summary>
        /// The full name of the selected file, or null when none is selected.
        /// </summary>
        public string TemplateFile
            {
            // Null when the model's starting file was not among the folder's XML files and nothing
            // has been picked since.
            get { return (_model.SelectedTemplate == null) ? null : _model.SelectedTemplate.FullName; }
            }

        public ICommand OKCommand
            {
            get
                {
                if (_okCommand == null)
                    {
                    // OK is enabled even with no selection, so TemplateFile can be null after a
                    // true result.
                    _okCommand = new RelayCommand (param => DialogResult = true);
                    }
                return _okCommand;
                }
            }
        }
    }
