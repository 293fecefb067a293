/*
 * Backs a dialog that shows a titled list of named choices as checkable items and reports which
 * ones are checked. The constructor checks a choice when its name appears in the selected array.
 * The on, off and invert commands change every item at once. OKCommand sets DialogResult, after
 * which the caller reads GetChoices.
 */
using ConfigurationManager.Model;
using ConfigurationManager.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
    {
    class OptionMenuViewModel : PropertyNotifyBase
        {
        private readonly string _title;
        private bool? _dialogResult;

        private RelayCommand _onCommand;
        private RelayCommand _offCommand;
        private RelayCommand _invertCommand;
        private RelayCommand _okCommand;
        /// <summary>
        /// Holds one item per entry in choices, in the same order. Duplicate names give duplicate
        /// items.
        /// </summary>
        private readonly ObservableCollection<OptionMenuItem> _menuItems = new ObservableCollection<OptionMenuItem>();

        public OptionMenuViewModel (string title, string[] choices, string[] selected)
            {
            _title = title;
            foreach (string menu in choices)
                {
                // Uses an exact string match. With choices A,B,C and selected "A"," C", only A is
                // checked, because " C" keeps its leading space. A null selected array makes
                // Array.IndexOf throw.
                _menuItems.Add (new OptionMenuItem (menu, (System.Array.IndexOf (selected, menu) != -1)));
                }
            }

        /// <summary>
        /// Setting this raises a change notification, so a view bound to DialogResult can react.
        /// Only OKCommand sets it here.
        /// </summary>
        public bool? DialogResult
            {
            get { return _dialogResult; }
            set
                {
                _dialogResult = value;
                OnPropertyChanged ("DialogResult");
                }
            }

        public ObservableCollection<OptionMenuItem> MenuChoices
            {
            get { return _menuItems; }
            }

        public string Title
            {
            get { return _title; }
            }

        public ICommand OnCommand
            {
            get
                {
                if (_onCommand == null)
                    {
                    _onCommand = new RelayCommand (param => OnOn());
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
                    _offCommand = new RelayCommand (param => OnOff());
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
                    _invertCommand = new RelayCommand (param => OnInvert());
                    }
                return _invertCommand;
                }
            }

        public ICommand OKCommand
            {
            get
                {
                if (_okCommand == null)
                    {
                    _okCommand = new RelayCommand (param => OnOK());
                    }
                return _okCommand;
                }
            }

        /// <summary>
        /// Returns the names of the checked items in menu order. Returns an empty array when none
        /// are checked.
        /// </summary>
        public string[] GetChoices()
            {
            List<string> choices = new List<string>();
            foreach (OptionMenuItem menu in _menuItems)
                {
                if (menu.IsSelected)
                    choices.Add (menu.Name);
                }
            return choices.ToArray();
            }

        private void OnOn()
            {
            foreach (OptionMenuItem menu in _menuItems)
                {
                menu.IsSelected = true;
                }
            }

        private void OnOff()
            {
            foreach (OptionMenuItem menu in _menuItems)
                {
                menu.IsSelected = false;
                }
            }

        private void OnInvert()
            {
            foreach (OptionMenuItem menu in _menuItems)
                {
                // Flips each item on its own: with A checked and B unchecked, the result is A
                // unchecked and B checked.
                menu.IsSelected = !menu.IsSelected;
                }
            }

        private void OnOK()
            {
            DialogResult = true;
            }
        }
    }
