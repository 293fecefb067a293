using System.Collections.ObjectModel;
using System.Linq;

namespace ConfigurationManager.Model
    {
    interface IConfigPage
        {
        string Name { get; }
        ObservableCollection<ConfigPageDataModel> Options { get; }
        bool CanReset { get; }
        bool CanReload { get; }
        void Reset();
        void Reload();
        void Clear();
        }

    /// <summary>
    /// One page of options of the definition.
    /// </summary>
    class ConfigPage : IConfigPage
        {
        private readonly ObservableCollection<ConfigPageDataModel> _options = new ObservableCollection<ConfigPageDataModel>();

        public ConfigPage (string name)
            {
            Name = name;
            }

        public string Name { get; private set; }

        public ObservableCollection<ConfigPageDataModel> Options
            {
            get { return _options; }
            }

        public bool CanReset
            {
            get { return _options.Any (o => o.CanReset); }
            }

        public bool CanReload
            {
            get { return _options.Any (o => o.CanReload); }
            }

        public void Reset()
            {
            foreach (ConfigPageDataModel option in _options)
                option.Reset();
            }

        public void Reload()
            {
            foreach (ConfigPageDataModel option in _options)
                option.Reload();
            }

        /// <summary>
        /// Every option back to its default. The options are cleared last to first, so that a mask
        /// page's first option reads its mask file into options already cleared.
        /// </summary>
        public void Clear()
            {
            foreach (ConfigPageDataModel option in _options.Reverse())
                option.Clear();
            }

        public override string ToString()
            {
            return Name;
            }
        }
    }
