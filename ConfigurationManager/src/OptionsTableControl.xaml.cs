/*
 * Loads the XAML of the options table; its data comes from the DataContext that the main window
 * sets.
 */
using System.Windows.Controls;

namespace ConfigurationManager.View
    {
    public partial class OptionsTableControl : UserControl
        {
        public OptionsTableControl()
            {
            InitializeComponent();
            }
        }
    }
