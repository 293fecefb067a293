namespace ConfigurationManager.ViewModel
    {
    /// <summary>
    /// A list of template files; it shares the file list's view.
    /// </summary>
    class ConfigTemplateListViewModel : ConfigFileListViewModel
        {
        public ConfigTemplateListViewModel (string filter, string title, string templateListFile)
            : base (filter, title, templateListFile)
            {
            }

        public string TemplateListFile
            {
            get { return ListFile; }
            }
        }
    }
