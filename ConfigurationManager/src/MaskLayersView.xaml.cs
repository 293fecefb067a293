/*
 * Builds the 16-column layer grid in code and passes clicks to the view model. Each column binds
 * to one Layers entry of its row and turns green through a trigger on that entry's IsOn. A click
 * sends the row item and the column's display position to MaskLayersViewModel.SelectedCellChanged.
 */
using ConfigurationManager.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ConfigurationManager.View
    {
    public partial class MaskLayersView : Window
        {
        /// <summary>
        /// Each of the 16 columns shows its layer's number, green while the layer is on.
        /// </summary>
        public MaskLayersView()
            {
            InitializeComponent();
            for (int column = 0; column < 16; ++column)
                {
                // For column 3 the path is "Layers[3]", so the cell shows that item's ToString and
                // the trigger watches "Layers[3].IsOn".
                string path = "Layers[" + column + "]";
                DataTrigger isOn = new DataTrigger { Binding = new Binding (path + ".IsOn"), Value = true };
                isOn.Setters.Add (new Setter (DataGridCell.BackgroundProperty, Brushes.LightGreen));
                Style style = new Style (typeof (DataGridCell));
                style.Triggers.Add (isOn);
                LayerGrid.Columns.Add (new DataGridTextColumn { Binding = new Binding (path), CellStyle = style, MinWidth = 28 });
                }
            }

        private void OnCellClick (object sender, MouseButtonEventArgs e)
            {
            DataGridCellInfo cell = LayerGrid.CurrentCell;
            // Column is null when there is no current cell, and the click is then ignored.
            if (cell.Column != null)
                ((MaskLayersViewModel)DataContext).SelectedCellChanged (cell.Item, cell.Column.DisplayIndex);
            }
        }
    }
