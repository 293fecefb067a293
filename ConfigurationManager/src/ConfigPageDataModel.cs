using ConfigurationManager.MVVM;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ConfigurationManager.Model
    {
    /// <summary>
    /// One option of a page: its definition, its default, the value last loaded and the value now.
    /// </summary>
    class ConfigPageDataModel : PropertyNotifyBase
        {
        private readonly IConfigPage _page;
        private string _value;
        private string _loadedValue;

        public ConfigPageDataModel (IConfigPage page, string name, OptionType type, string description, string command, string defaultValue, bool isEnabled, List<OptionMenuItem> items)
            {
            _page = page;
            Name = name;
            Type = type;
            Description = description;
            Command = command;
            Default = defaultValue;
            IsEnabled = isEnabled;
            Items = items;
            _value = _loadedValue = defaultValue;
            }

        public string Name { get; private set; }
        public OptionType Type { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// The definition's parameter: the layer range "first,last" for Layers, the file filter
        /// for FileList and TemplateList.
        /// </summary>
        public string Command { get; private set; }

        public List<OptionMenuItem> Items { get; private set; }
        public bool IsEnabled { get; private set; }
        public string Default { get; private set; }

        public string Value
            {
            get { return _value; }
            set
                {
                _value = value;
                OnPropertyChanged ("Value");
                }
            }

        public bool CanReset
            {
            get { return _value != Default; }
            }

        public bool CanReload
            {
            get { return _value != _loadedValue; }
            }

        public void Reset()
            {
            Value = Default;
            }

        public void Reload()
            {
            Value = _loadedValue;
            }

        public string CommandValue()
            {
            return _value ?? "";
            }

        /// <summary>
        /// Sets the value as loaded; a Menu value naming a choice that is not among Items is
        /// refused and changes nothing.
        /// </summary>
        public bool SetValueFromCommand (string command)
            {
            if (Type == OptionType.Menu && command.Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any (c => !Items.Any (i => i.Name == c)))
                return false;
            Load (command);
            return true;
            }

        /// <summary>
        /// Back to the default, taken as loaded.
        /// </summary>
        public void Clear()
            {
            Load (Default);
            }

        /// <summary>
        /// Writes the other options of this mask page to the file named by the value, as a
        /// one-page user options file.
        /// </summary>
        public void SaveMaskFile()
            {
            UserOptions options = new UserOptions (_value);
            options.Clear();
            IPageItem page = options.AddPage (_page.Name);
            foreach (ConfigPageDataModel option in _page.Options.Where (o => o != this))
                {
                options.AddData (page, option.Name.Trim(), option.CommandValue());
                }
            options.Save();
            }

        private void Load (string value)
            {
            _loadedValue = value;
            Value = value;
            // The first option of a mask page names the file that holds the page's other options.
            if (Type == OptionType.MFile && _page.Options[0] == this && File.Exists (value))
                {
                foreach (IPageItem page in new UserOptions (value).Pages)
                    {
                    foreach (IDataItem data in page.Data)
                        {
                        foreach (ConfigPageDataModel option in _page.Options.Where (o => o != this && o.Name.Trim() == data.Name.Trim()))
                            {
                            option.SetValueFromCommand (data.Command);
                            }
                        }
                    }
                }
            }
        }
    }
