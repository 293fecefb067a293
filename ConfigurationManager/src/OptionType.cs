namespace ConfigurationManager.Model
    {
    /// <summary>
    /// How an option's value is edited; each type but Text has its own dialog.
    /// </summary>
    enum OptionType
        {
        Text,
        Menu,
        File,
        MFile,
        WFile,
        RFile,
        Path,
        Paths,
        Layers,
        CatMod,
        CatSet,
        FileList,
        TemplateList,
        XmlSelection
        }
    }
