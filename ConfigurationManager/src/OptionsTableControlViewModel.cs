/*
 * Presents the pages of a configuration definition to a view and opens helper dialogs that edit
 * single option values. Each command receives the option as its parameter and builds a dialog view
 * model from the option's current value. It shows the dialog through DialogService and writes the
 * result back only when the dialog returns true. StoreUserOptions and SetUserOptions copy values
 * between the pages and a user options store. During a load, _isLoading mutes the definition's
 * change event, so PageChanged fires once per load; the constructor subscribes to that event and
 * Dispose unsubscribes.
 */
using ConfigurationManager.Model;
using ConfigurationManager.MVVM;
using ConfigurationManager.Services;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
    {
    class OptionsTableControlViewModel : IDisposable
        {
        #region Private Data
        /// <summary>
        /// Source of the pages, shared with the caller. This object stays subscribed to its
        /// DefinitionChanged event until Dispose.
        /// </summary>
        private readonly IConfigDefinition _config;
        /// <summary>
        /// The page that OnSets searches for a model value. It starts as the first page and changes
        /// only through the setter, which raises no notification.
        /// </summary>
        private IConfigPage _selectedPage;
        /// <summary>
        /// Set only by SetInputFile. HasInputFile checks it, and it is passed to
        /// CatiaFileViewModel.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// True only while SetUserOptions runs. OnDefinitionChanged reads it.
        /// </summary>
        private bool _isLoading;
        #endregion

        #region Public Property Interface
        public OptionsTableControlViewModel (IConfigDefinition config)
            {
            _config = config;
            // Needs at least one page; an empty Pages collection throws here.
            _selectedPage = _config.Pages[0];
            _config.DefinitionChanged += OnDefinitionChanged;
            }

        /// <summary>
        /// Always false.
        /// </summary>
        public bool CanEditOptions
            {
            get { return false; }
            }
        #region Commands
        private RelayCommand _menuCommand;
        private RelayCommand _fileCommand;
        private RelayCommand _pathsCommand;
        private RelayCommand _layersCommand;
        private RelayCommand _modelsCommand;
        private RelayCommand _setsCommand;
        private RelayCommand _resetDataCommand;
        private RelayCommand _fileListCommand;
        private RelayCommand _xmlSelectionCommand;
        private RelayCommand _templateListCommand;

        /// <summary>
        /// Raised by OnDefinitionChanged outside loads, and once at the end of each SetUserOptions
        /// call.
        /// </summary>
        public event Action PageChanged;
        public ObservableCollection<IConfigPage> ConfigPages
            {
            get { return _config.Pages; }
            }

        public IConfigPage SelectedPage
            {
            get { return _selectedPage; }
            set { _selectedPage = value; }
            }


        public ICommand ResetDataCommand
            {
            get
                {
                if (_resetDataCommand == null)
                    {
                    _resetDataCommand = new RelayCommand (param => OnResetData (param));
                    }
                return _resetDataCommand;
                }
            }

        public ICommand FileListCommand
            {
            get
                {
                if (_fileListCommand == null)
                    {
                    _fileListCommand = new RelayCommand (param => OnFileList (param));
                    }
                return _fileListCommand;
                }
            }

        public ICommand XmlSelectionCommand
            {
            get
                {
                if (_xmlSelectionCommand == null)
                    {
                    _xmlSelectionCommand = new RelayCommand (param => OnXMLSelection (param));
                    }
                return _xmlSelectionCommand;
                }
            }

        public ICommand TemplateListCommand
            {
            get
                {
                if (_templateListCommand == null)
                    {
                    _templateListCommand = new RelayCommand (param => OnTemplateList (param));
                    }
                return _templateListCommand;
                }
            }

        public ICommand MenuCommand
            {
            get
                {
                if (_menuCommand == null)
                    {
                    _menuCommand = new RelayCommand (param => OnMenu (param));
                    }
                return _menuCommand;
                }
            }

        public ICommand FileCommand
            {
            get
                {
                if (_fileCommand == null)
                    {
                    _fileCommand = new RelayCommand (param => OnFile (param));
                    }
                return _fileCommand;
                }
            }

        public ICommand PathsCommand
            {
            get
                {
                if (_pathsCommand == null)
                    {
                    _pathsCommand = new RelayCommand (param => OnPaths (param));
                    }
                return _pathsCommand;
                }
            }


        public ICommand LayersCommand
            {
            get
                {
                if (_layersCommand == null)
                    {
                    _layersCommand = new RelayCommand (param => OnLayers (param));
                    }
                return _layersCommand;
                }
            }

        public ICommand ModelsCommand
            {
            get
                {
                if (_modelsCommand == null)
                    {
                    // Models and Sets are enabled only while HasInputFile is true, meaning a file
                    // name was set and that file exists. The check runs again each time CanExecute
                    // is queried.
                    _modelsCommand = new RelayCommand (param => OnModels (param), param => HasInputFile());
                    }
                return _modelsCommand;
                }
            }

        public ICommand SetsCommand
            {
            get
                {
                if (_setsCommand == null)
                    {
                    _setsCommand = new RelayCommand (param => OnSets (param), param => HasInputFile());
                    }
                return _setsCommand;
                }
            }
        #endregion
        #endregion
        #region Configuration Management
        /// <summary>
        /// Any exception from removing the handler is swallowed, so Dispose never throws from this
        /// step.
        /// </summary>
        public void Dispose()
            {
            try
                {
                _config.DefinitionChanged -= OnDefinitionChanged;
                }
            catch { };
            }

        public void SetInputFile (string fileName)
            {
            _fileName = fileName;
            }

        /// <summary>
        /// True as soon as any page reports CanReset. CanReload follows the same pattern with
        /// CanReload.
        /// </summary>
        public bool CanReset()
            {
            foreach (IConfigPage page in _config.Pages)
                {
                if (page.CanReset)
                    return true;
                }
            return false;
            }

        public bool CanReload()
            {
            foreach (IConfigPage page in _config.Pages)
                {
                if (page.CanReload)
                    return true;
                }
            return false;
            }

        public void Reset()
            {
            foreach (IConfigPage page in _config.Pages)
                {
                page.Reset();
                }
            }

        public void Reload()
            {
            foreach (IConfigPage page in _config.Pages)
                {
                page.Reload();
                }
            }
        #endregion
        #region Options Access
        /// <summary>
        /// Rebuilds the store from scratch, using only pages that report CanReset. A page whose
        /// first option is MFile contributes only that option, and its mask file is saved. If the
        /// save fails, an error is shown and the method returns false, leaving the store with only
        /// the pages handled so far. Other pages contribute every option that is both enabled and
        /// resettable, with the name trimmed.
        /// </summary>
        public bool StoreUserOptions (IUserOptions options)
            {
            options.Clear();
            foreach (IConfigPage page in _config.Pages)
                {
                if (page.CanReset)
                    {
                    IPageItem pageItem = options.AddPage (page.Name);
                    // Only the first option is checked for MFile. An MFile option in any later
                    // position is stored like an ordinary option.
                    if (page.Options[0].Type == OptionType.MFile)
                        {
                        if (page.Options[0].CanReset)
                            options.AddData (pageItem, page.Options[0].Name, page.Options[0].CommandValue());
                        try
                            {
                            page.Options[0].SaveMaskFile();
                            }
                        catch (Exception e)
                            {
                            DialogService.ShowErrorMessage ("File Error", "Failed to save Mask file data for: " + options.Name + "\n" + e.Message);
                            return false;
                            }
                        // Skips the ordinary loop, so the other options on an MFile page are not
                        // stored.
                        continue;
                        }
                    foreach (ConfigPageDataModel data in page.Options)
                        {
                        if (data.IsEnabled && data.CanReset)
                            options.AddData (pageItem, data.Name.Trim(), data.CommandValue());
                        }
                    }
                }
            return true;
            }

        public void SetUserOptions (IUserOptions options)
            {
            // Suppresses PageChanged while many values change, so listeners are raised once when
            // the load ends and not once for each option.
            _isLoading = true;
            try
                {
                // Every page is cleared first, so options missing from the store stay cleared
                // instead of keeping old values. A null store just clears all pages.
                foreach (IConfigPage page in _config.Pages)
                    {
                    page.Clear();
                    }
                if (options != null)
                    {
                    foreach (IPageItem pageData in options.Pages)
                        {
                        IConfigPage page;
                        try
                            {
                            // Single throws when no page matches or when two share the name. Both
                            // cases are logged and the page is skipped, so the other pages still
                            // load.
                            page = _config.Pages.Where (p => p.Name == pageData.Name).Single();
                            }
                        catch
                            {
                            LogService.Warning ("Failed to located option page: " + pageData.Name);
                            continue;
                            }
                        foreach (IDataItem data in pageData.Data)
                            {
                            try
                                {
                                // Matches option names after trimming both sides, which fits the
                                // trimmed names StoreUserOptions writes. A missing or duplicate
                                // name throws and is caught below. A false return from
                                // SetValueFromCommand gets its own warning.
                                if (!page.Options.Where (d => d.Name.Trim() == data.Name.Trim()).Single().SetValueFromCommand (data.Command))
                                    LogService.Warning ("Failed to set configuration option: " + data.Name + "=" + data.Command);
                                }
                            catch
                                {
                                LogService.Warning ("Failed to set user option '" + data.Name + "' in page: " + pageData.Name);
                                }
                            }
                        }
                    }
                }
            finally
                {
                _isLoading = false;
                }
            // Raised after the finally block, so listeners see the finished state. It is not
            // raised if an exception escapes the loop.
            PageChanged?.Invoke();
            }
        #endregion
        #region Command Event Handlers
        /// <summary>
        /// Parameters that are not ConfigPageDataModel are ignored.
        /// </summary>
        private void OnResetData (object param)
            {
            if (param is ConfigPageDataModel)
                {
                (param as ConfigPageDataModel).Reset();
                }
            }
        /// <summary>
        /// Expects a ConfigPageDataModel. Its Command, Description and Value seed the dialog. Value
        /// is replaced with the chosen list file only when the dialog returns true; false or null
        /// leaves it unchanged.
        /// </summary>
        private void OnFileList (object param)
            {
            ConfigPageDataModel data = param as ConfigPageDataModel;
            ConfigFileListViewModel viewModel = new ConfigFileListViewModel (data.Command, data.Description, data.Value);
            if (DialogService.ShowDialog (this, viewModel) == true)
                data.Value = viewModel.ListFile;
            }

        /// <summary>
        /// Follows the same flow as OnFileList, but takes TemplateListFile.
        /// </summary>
        private void OnTemplateList (object param)
            {
            ConfigPageDataModel data = param as ConfigPageDataModel;
            ConfigTemplateListViewModel viewModel = new ConfigTemplateListViewModel (data.Command, data.Description, data.Value);
            if (DialogService.ShowDialog (this, viewModel) == true)
                data.Value = viewModel.TemplateListFile;
            }

        /// <summary>
        /// Any exception from building the selection model or showing the dialog is reported in a
        /// message box, and Value is kept.
        /// </summary>
        private void OnXMLSelection (object param)
            {
            ConfigPageDataModel data = param as ConfigPageDataModel;
            try
                {
                ConfigXMLSelectionViewModel viewModel = new ConfigXMLSelectionViewModel (new ConfigXMLSelectionModel (data.Value));
                if (DialogService.ShowDialog (this, viewModel) == true)
                    data.Value = viewModel.TemplateFile;
                }
            catch (Exception e)
                {
                DialogService.ShowErrorMessage ("XML Selection", "The configuration option cannot be set at this time.\n\n" + e.Message);
                }
            }

        private bool HasInputFile()
            {
            // Needs both a name and an existing file; File.Exists returns false for a directory.
            return (_fileName != null) && File.Exists (_fileName);
            }

        /// <summary>
        /// The current value is split on commas to give the names to pre-check. An accepted dialog
        /// writes the checked names back, comma-joined in menu order. With items A,B,C and value
        /// "C,A", A and C start checked; accepting with only B checked stores "B". A null value
        /// starts with nothing checked.
        /// </summary>
        private void OnMenu (object param)
            {
            if (param is ConfigPageDataModel)
                {
                ConfigPageDataModel data = param as ConfigPageDataModel;
                string[] menus = new string[data.Items.Count];
                for (int ii = 0; ii < data.Items.Count; ++ii)
                    {
                    menus[ii] = data.Items[ii].Name;
                    }
                OptionMenuViewModel model = new OptionMenuViewModel (data.Name, menus, (data.Value == null) ? new string[] { } : data.Value.Split (new char[] { ',' }));
                if (DialogService.ShowDialog (this, model) == true)
                    data.Value = string.Join (",", model.GetChoices());
                }
            }

        private void OnFile (object param)
            {
            if (param is ConfigPageDataModel)
                {
                ConfigPageDataModel data = param as ConfigPageDataModel;
                string fileName = data.Value;
                // Picks a dialog by type: File and MFile use the open dialog with an extra false
                // argument, WFile the save dialog, RFile the open dialog with default arguments,
                // and Path the folder browser. Other types do nothing. Each dialog starts from the
                // current value and writes back only on true.
                if (data.Type == OptionType.File || data.Type == OptionType.MFile)
                    {
                    bool? result = DialogService.ShowOpenFileDialog (data.Description, ref fileName, false);
                    if (result == true)
                        {
                        data.Value = fileName;
                        }
                    }
                else if (data.Type == OptionType.WFile)
                    {
                    bool? result = DialogService.ShowSaveFileDialog (data.Description, ref fileName);
                    if (result == true)
                        {
                        data.Value = fileName;
                        }
                    }
                else if (data.Type == OptionType.RFile)
                    {
                    bool? result = DialogService.ShowOpenFileDialog (data.Description, ref fileName);
                    if (result == true)
                        {
                        data.Value = fileName;
                        }
                    }
                else if (data.Type == OptionType.Path)
                    {
                    bool? result = DialogService.ShowBrowsePathDialog (data.Description, ref fileName);
                    if (result == true)
                        {
                        data.Value = fileName;
                        }
                    }
                }
            }

        private void OnPaths (object param)
            {
            if (param is ConfigPageDataModel)
                {
                ConfigPageDataModel data = param as ConfigPageDataModel;
                SearchPathsViewModel paths = new SearchPathsViewModel (data.Value);
                if (DialogService.ShowDialog (this, paths) == true)
                    data.Value = string.Join (";", paths.GetPaths());
                }
            }

        private void OnLayers (object param)
            {
            if (param is ConfigPageDataModel)
                {
                ConfigPageDataModel data = param as ConfigPageDataModel;
                // Command carries the "start,end" range that MaskLayersViewModel parses, and Value
                // the current layer setting text.
                MaskLayersViewModel layers = new MaskLayersViewModel (data.Command, data.Value);
                if (DialogService.ShowDialog (this, layers) == true)
                    {
                    data.Value = layers.GetLayers();
                    }
                }
            }

        private void OnModels (object param)
            {
            if (param is ConfigPageDataModel)
                {
                ConfigPageDataModel data = param as ConfigPageDataModel;
                CatiaFileViewModel models = new CatiaFileViewModel (_fileName, data.Value);
                if (DialogService.ShowDialog (this, models) == true)
                    {
                    // Stores the ToString text of the chosen model.
                    data.Value = models.GetModel().ToString();
                    }
                }
            }

        private void OnSets (object param)
            {
            if (param is ConfigPageDataModel)
                {
                // Uses "1" when the selected page has no CatMod option, and otherwise the value of
                // the first CatMod option. The search uses _selectedPage, not the page that holds
                // param.
                string modelName = "1";
                foreach (ConfigPageDataModel optionData in _selectedPage.Options)
                    {
                    if (optionData.Type == OptionType.CatMod)
                        {
                        modelName = optionData.Value;
                        break;
                        }
                    }

                ConfigPageDataModel data = param as ConfigPageDataModel;
                CatiaFileViewModel models = new CatiaFileViewModel (_fileName, modelName, data.Value);
                if (DialogService.ShowDialog (this, models) == true)
                    {
                    data.Value = models.GetSets();
                    }
                }
            }
        #endregion
        #region Private Methods
        private void OnDefinitionChanged()
            {
            // Drops change events during SetUserOptions, which raises PageChanged itself when it
            // finishes.
            if (_isLoading == false)
                {
                PageChanged?.Invoke();
                }
            }
        #endregion
        }
    }
