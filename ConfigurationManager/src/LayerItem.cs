/*
 * Holds one layer's number and its on/off state for the mask grid. IsOn raises PropertyChanged, so
 * the cell colour bound to it follows each change.
 */
using ConfigurationManager.MVVM;

namespace ConfigurationManager.Model
    {
    /// <summary>
    /// One layer of the mask, shown by its number.
    /// </summary>
    class LayerItem : PropertyNotifyBase
        {
        private readonly int _layer;
        private bool _isOn;

        public LayerItem (int layer, bool isOn)
            {
            _layer = layer;
            _isOn = isOn;
            }

        public bool IsOn
            {
            get { return _isOn; }
            set
                {
                _isOn = value;
                OnPropertyChanged ("IsOn");
                }
            }

        public void Toggle()
            {
            // Goes through the property so the change is announced; setting the field directly
            // would leave the grid's colour stale.
            IsOn = !_isOn;
            }

        public override string ToString()
            {
            // The grid's text column binds to the item itself, so this number is the text a cell
            // shows.
            return _layer.ToString();
            }
        }
    }
