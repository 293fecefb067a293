/*
 * Builds the option pages from a definition XML file at construction. Each Page element becomes
 * one ConfigPage and each Option element one ConfigPageDataModel, in document order. Every
 * option's PropertyChanged is forwarded as the parameterless DefinitionChanged event, so a
 * listener learns that some value changed but not which.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace ConfigurationManager.Model
    {
    interface IConfigDefinition
        {
        ObservableCollection<IConfigPage> Pages { get; }
        event Action DefinitionChanged;
        }

    /// <summary>
    /// The option pages read from a definition file:
    /// &lt;Definition&gt;&lt;Page Name&gt;&lt;Option Name Type [Description] [Command] [Default] [Enabled]&gt;[&lt;Item&gt;choice&lt;/Item&gt;...]
    /// </summary>
    class ConfigDefinition : IConfigDefinition
        {
        private readonly ObservableCollection<IConfigPage> _pages = new ObservableCollection<IConfigPage>();

        public event Action DefinitionChanged;

        public ConfigDefinition (string fileName)
            {
            foreach (XElement pageElement in XDocument.Load (fileName).Root.Elements ("Page"))
                {
                ConfigPage page = new ConfigPage ((string)pageElement.Attribute ("Name"));
                foreach (XElement option in pageElement.Elements ("Option"))
                    {
                    // Enum.Parse throws when Type is missing or names no OptionType member, so one
                    // bad option stops the whole load. A missing Default becomes "" rather than
                    // null. Only the exact text "false" disables an option; a missing Enabled
                    // attribute gives null and leaves it enabled. Menu choices start unchecked.
                    ConfigPageDataModel data = new ConfigPageDataModel (page,
                        (string)option.Attribute ("Name"),
                        (OptionType)Enum.Parse (typeof (OptionType), (string)option.Attribute ("Type")),
                        (string)option.Attribute ("Description"),
                        (string)option.Attribute ("Command"),
                        (string)option.Attribute ("Default") ?? "",
                        (string)option.Attribute ("Enabled") != "false",
                        option.Elements ("Item").Select (i => new OptionMenuItem (i.Value, false)).ToList());
                    // The null check lets options change before anything subscribes.
                    data.PropertyChanged += (sender, e) => DefinitionChanged?.Invoke();
                    page.Options.Add (data);
                    }
                _pages.Add (page);
                }
            }

        public ObservableCollection<IConfigPage> Pages
            {
            get { return _pages; }
            }
        }
    }
