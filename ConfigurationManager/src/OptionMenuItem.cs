/*
 * A named menu choice with a checked state. Name is fixed at construction, and IsSelected
 * announces each change, so a check box bound to it and any later reading of the checked names
 * stay in step.
 */
using ConfigurationManager.MVVM;

namespace ConfigurationManager.Model
    {
    /// <summary>
    /// One choice of a menu, checked when IsSelected.
    /// </summary>
    class OptionMenuItem : PropertyNotifyBase
        {
        private bool _isSelected;

        public OptionMenuItem (string name, bool isSelected)
            {
            Name = name;
            _isSelected = isSelected;
            }

        public string Name { get; private set; }

        public bool IsSelected
            {
            get { return _isSelected; }
            set
                {
                _isSelected = value;
                OnPropertyChanged ("IsSelected");
                }
            }
        }
    }
