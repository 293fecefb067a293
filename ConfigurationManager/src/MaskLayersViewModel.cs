/*
 * Builds an editable grid of layer on/off flags from a numeric range and a text layer setting, and
 * turns the grid back into that text. The constructor lays the range out in rows of sixteen
 * LayerItem objects and applies the stored setting. The view toggles single cells through
 * SelectedCellChanged or changes all cells with the on, off and invert commands. After
 * ApplyCommand sets DialogResult, the caller reads the new setting from GetLayers.
 */
using ConfigurationManager.Model;
using ConfigurationManager.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;

namespace ConfigurationManager.ViewModel
    {
    class MaskLayersViewModel : PropertyNotifyBase
        {
        /// <summary>
        /// One grid row of exactly sixteen items. The constructor reads the first sixteen entries
        /// of data, so a shorter array throws.
        /// </summary>
        public class LayerRow
            {
            private readonly LayerItem[] _layers = new LayerItem[16];

            public LayerRow (int[] data, bool isOn)
                {
                for (int ii = 0; ii < 16; ++ii)
                    {
                    _layers[ii] = new LayerItem (data[ii], isOn);
                    }
                }

            public LayerItem[] Layers
                {
                get { return _layers; }
                }
            }

        private bool? _dialogResult;

        private RelayCommand _offCommand;
        private RelayCommand _onCommand;
        private RelayCommand _invertCommand;
        private RelayCommand _applyCommand;

        private readonly ObservableCollection<LayerRow> _layers = new ObservableCollection<LayerRow>();

        public MaskLayersViewModel (string range, string value)
            {
            // A blank value, or one that starts with "ON ALL LAY", starts every cell on. Any other
            // value starts every cell off. The exceptions listed after the semicolon are then
            // toggled below.
            bool isOn = string.IsNullOrWhiteSpace (value) || value.StartsWith ("ON ALL LAY");
            // range must be "start,end". Rows of sixteen are added until start passes end, so the
            // last row runs past end: "1,20" gives rows 1–16 and 17–32.
            string[] interval = range.Split (new char[] { ',' });
            int start = int.Parse (interval[0]);
            int end = int.Parse (interval[1]);
            while (start <= end)
                {
                int[] data = new int[16];
                for (int ii = 0; ii < 16; ++ii)
                    {
                    data[ii] = start++;
                    }
                _layers.Add (new LayerRow (data, isOn));
                }

            // Finds the exception list after the semicolon. In "ON ALL LAYS; OFF LAY 3,5" it finds
            // the "LAY" that follows the ';', moves to the next space, and splits "3,5" on commas.
            int index = (value == null) ? -1 : value.IndexOf (';');
            if (index > 0)
                {
                index = value.IndexOf ("LAY", index);
                if (index > 0)
                    {
                    index = value.IndexOf (" ", index);
                    if (index > 0 && (index + 1) < value.Length)
                        {
                        foreach (string id in value.Substring (index + 1).Trim().Split (new char[] { ',' }))
                            {
                            // Turns each id into a zero-based offset from the range start. With
                            // start 1, layer 18 gives offset 17, which is row 1, column 1. An id
                            // outside the grid throws.
                            int layer = int.Parse (id.Trim()) - int.Parse (interval[0]);
                            _layers[layer / 16].Layers[layer % 16].Toggle();
                            }
                        }
                    }
                }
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

        public ObservableCollection<LayerRow> Layers
            {
            get { return _layers; }
            }

        public ICommand OnCommand
            {
            get
                {
                if (_onCommand == null)
                    {
                    _onCommand = new RelayCommand (param => AllOn());
                    }
                return _onCommand;
                }
            }

        public ICommand OffCommand
            {
            get
                {
                if (_offCommand == null)
                    {
                    _offCommand = new RelayCommand (param => AllOff());
                    }
                return _offCommand;
                }
            }


        public ICommand InvertCommand
            {
            get
                {
                if (_invertCommand == null)
                    {
                    _invertCommand = new RelayCommand (param => Invert());
                    }
                return _invertCommand;
                }
            }

        public ICommand ApplyCommand
            {
            get
                {
                if (_applyCommand == null)
                    {
                    _applyCommand = new RelayCommand (param => OnApply());
                    }
                return _applyCommand;
                }
            }

        /// <summary>
        /// Writes the grid as a default plus exceptions, choosing the default that needs fewer
        /// exceptions. If more than half the cells are on, the text starts "ON ALL LAYS" and lists
        /// the layers that are off. Otherwise it starts "OFF ALL LAYS" and lists the layers that
        /// are on. When every cell agrees, no exception list is added. The constructor parses this
        /// same text back.
        /// </summary>
        public string GetLayers()
            {
            string result = "";
            // True when the exception list should name the layers that are off.
            bool isOff = false;
            int onCount = 0;
            for (int bit = 0; bit < 16; ++bit)
                {
                for (int id = 0; id < _layers.Count(); ++id)
                    {
                    if (_layers[id].Layers[bit].IsOn)
                        onCount++;
                    }
                }
            // A tie goes to OFF: with two rows (32 cells) and 16 on, the result starts "OFF ALL
            // LAYS".
            if (onCount > (8 * _layers.Count()))
                {
                isOff = true;
                result = "ON ALL LAYS";
                }
            else
                {
                result = "OFF ALL LAYS";
                }
            if (onCount != 0 && onCount != (16 * _layers.Count()))
                {
                if (isOff)
                    result += "; OFF LAY ";
                else
                    result += "; ON LAY ";
                // The column loop is outside the row loop. With rows 1–16 and 17–32, the ids come
                // out as 1,17,2,18,… and not in numeric order.
                for (int bit = 0; bit < 16; ++bit)
                    {
                    foreach (LayerRow row in _layers)
                        {
                        if (row.Layers[bit].IsOn != isOff)
                            result += row.Layers[bit].ToString() + ",";
                        }
                    }
                result = result.TrimEnd (new char[] { ',' });
                }
            return result;
            }

        /// <summary>
        /// column indexes into the row's sixteen items. A row object that is not a LayerRow is
        /// ignored.
        /// </summary>
        public void SelectedCellChanged (object row, int column)
            {
            if (row is LayerRow)
                {
                (row as LayerRow).Layers[column].Toggle();
                }
            }

        private void AllOn()
            {
            foreach (LayerRow row in _layers)
                {
                foreach (LayerItem layer in row.Layers)
                    {
                    layer.IsOn = true;
                    }
                }
            }

        private void AllOff()
            {
            foreach (LayerRow row in _layers)
                {
                foreach (LayerItem layer in row.Layers)
                    {
                    layer.IsOn = false;
                    }
                }
            }

        private void Invert()
            {
            foreach (LayerRow row in _layers)
                {
                foreach (LayerItem layer in row.Layers)
                    {
                    layer.Toggle();
                    }
                }
            }

        private void OnApply()
            {
            DialogResult = true;
            }
        }
    }
