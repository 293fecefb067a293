/*
 * Sets up the main window from the command line. The definition file builds the option pages, the
 * optional input file goes to the table view model, and the optional user options file is loaded
 * and attached. Buttons are refreshed whenever the view model reports a page change. Save writes
 * the file only when the view model accepts storing the values.
 */
using ConfigurationManager.Model;
using ConfigurationManager.Services;
using ConfigurationManager.ViewModel;
using System;
using System.Windows;

namespace ConfigurationManager.View
    {
    /// <summary>
    /// ConfigurationManager.exe &lt;definition file&gt; [&lt;user options file&gt;] [&lt;input file&gt;]
    /// </summary>
    public partial class MainWindow : Window
        {
        private readonly OptionsTableControlViewModel _viewModel;
        private readonly IUserOptions _userOptions;

        public MainWindow()
            {
            InitializeComponent();
            string[] args = Environment.GetCommandLineArgs();
            // args[0] is the program path, so fewer than two entries means no definition file was
            // given.
            if (args.Length < 2)
                {
                DialogService.ShowErrorMessage ("Configuration Manager", "Usage: ConfigurationManager.exe <definition file> [<user options file>] [<input file>]");
                Application.Current.Shutdown (1);
                // Returning here skips the rest of the setup and leaves _viewModel null while the
                // shutdown proceeds.
                return;
                }
            _viewModel = new OptionsTableControlViewModel (new ConfigDefinition (args[1]));
            // The input file is the third argument, so it can only be given after a user options
            // file.
            if (args.Length > 3)
                _viewModel.SetInputFile (args[3]);
            if (args.Length > 2)
                _userOptions = new UserOptions (args[2]);
            // Also called with null when no user options file was named.
            _viewModel.SetUserOptions (_userOptions);
            _viewModel.PageChanged += UpdateButtons;
            Table.DataContext = _viewModel;
            Closed += (sender, e) => _viewModel.Dispose();
            UpdateButtons();
            }

        private void UpdateButtons()
            {
            // Without a user options file there is nowhere to save.
            SaveButton.IsEnabled = (_userOptions != null);
            ResetButton.IsEnabled = _viewModel.CanReset();
            ReloadButton.IsEnabled = _viewModel.CanReload();
            }

        private void OnSave (object sender, RoutedEventArgs e)
            {
            // When StoreUserOptions returns false, nothing is written.
            if (_viewModel.StoreUserOptions (_userOptions))
                _userOptions.Save();
            }

        private void OnReset (object sender, RoutedEventArgs e)
            {
            _viewModel.Reset();
            }

        private void OnReload (object sender, RoutedEventArgs e)
            {
            _viewModel.Reload();
            }

        private void OnClose (object sender, RoutedEventArgs e)
            {
            Close();
            }
        }
    }
