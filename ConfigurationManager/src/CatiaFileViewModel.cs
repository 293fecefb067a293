/*
 * Backs a dialog that either picks one model of a Catia file or checks sets of one model,
 * depending on which constructor is used. The first constructor fills Models and turns the 1-based
 * model number into a 0-based SelectedIndex. The second fills Sets with one item per set of the
 * model, checked when its name is in the comma list. OK sets DialogResult to true, which
 * DialogService watches to close the window, and the caller then reads the answer through GetModel
 * or GetSets.
 */
using Catia;
using ConfigurationManager.Model;
using ConfigurationManager.MVVM;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ConfigurationManager.ViewModel
    {
    /// <summary>
    /// View model for choosing a model of the input file, or the sets of one of its models.
    /// </summary>
    class CatiaFileViewModel : PropertyNotifyBase
        {
        private readonly List<string> _models = new List<string>();
        private readonly List<OptionMenuItem> _sets = new List<OptionMenuItem>();
        /// <summary>
        /// -1 means no model is selected, and GetModel then returns 0.
        /// </summary>
        private int _selectedIndex = -1;
        private bool? _dialogResult;
        private RelayCommand _okCommand;

        /// <summary>
        /// The models of the file, the one numbered model (from 1) selected.
        /// </summary>
        public CatiaFileViewModel (string fileName, string model)
            {
            // Replaces the empty list from the field initializer with the file's own list.
            _models = new CatiaFile (fileName).Models;
            int number;
            // A model string that is not a number leaves the index at -1, so nothing is
            // preselected; "3" selects index 2.
            if (int.TryParse (model, out number))
                _selectedIndex = number - 1;
            }

        /// <summary>
        /// The sets of the numbered model, those named in the comma-separated sets checked.
        /// </summary>
        public CatiaFileViewModel (string fileName, string model, string sets)
            {
            // A null sets string becomes one empty name, which can only match a set with an empty
            // name. Names are trimmed, so "A, B" checks both A and B.
            string[] selected = (sets ?? "").Split (',').Select (s => s.Trim()).ToArray();
            // int.Parse throws when model is not a number, unlike the first constructor, which
            // only skips the selection.
            foreach (string set in new CatiaFile (fileName).Sets (int.Parse (model)))
                {
                _sets.Add (new OptionMenuItem (set, selected.Contains (set)));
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

        public List<string> Models
            {
            get { return _models; }
            }

        public int SelectedIndex
            {
            get { return _selectedIndex; }
            set
                {
                _selectedIndex = value;
                OnPropertyChanged ("SelectedIndex");
                }
            }

        public List<OptionMenuItem> Sets
            {
            get { return _sets; }
            }

        public ICommand OKCommand
            {
            get
                {
                if (_okCommand == null)
                    {
                    _okCommand = new RelayCommand (param => DialogResult = true);
                    }
                return _okCommand;
                }
            }

        /// <summary>
        /// Converts back to the 1-based numbering taken by the constructor: index 2 gives model 3.
        /// </summary>
        public int GetModel()
            {
            return _selectedIndex + 1;
            }

        public string GetSets()
            {
            // Joins the checked names in list order with no spaces, for example "A,B"; with none
            // checked the result is an empty string.
            return string.Join (",", _sets.Where (s => s.IsSelected).Select (s => s.Name));
            }
        }
    }
