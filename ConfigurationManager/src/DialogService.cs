using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace ConfigurationManager.Services
    {
    /// <summary>
    /// Opens the windows and the standard dialogs for the view models.
    /// </summary>
    static class DialogService
        {
        /// <summary>
        /// Shows ConfigurationManager.View.XView for ConfigurationManager.ViewModel.XViewModel, or
        /// the view of its nearest base class that has one. The window closes when the view model
        /// sets its DialogResult.
        /// </summary>
        public static bool? ShowDialog (object owner, object viewModel)
            {
            Type type = viewModel.GetType();
            Type viewType = null;
            while (viewType == null)
                {
                // XViewModel less its "Model" is XView.
                viewType = typeof (DialogService).Assembly.GetType ("ConfigurationManager.View." + type.Name.Substring (0, type.Name.Length - 5));
                type = type.BaseType;
                }
            Window window = (Window)Activator.CreateInstance (viewType);
            // A view with no code-behind of its own is loaded here; one that is loaded already
            // ignores the second call.
            ((IComponentConnector)window).InitializeComponent();
            window.DataContext = viewModel;
            window.Owner = Application.Current.MainWindow;
            ((INotifyPropertyChanged)viewModel).PropertyChanged += (sender, e) =>
                {
                if (e.PropertyName == "DialogResult")
                    window.DialogResult = (bool?)sender.GetType().GetProperty ("DialogResult").GetValue (sender);
                };
            return window.ShowDialog();
            }

        public static bool? ShowOpenFileDialog (string title, ref string fileName, bool checkFileExists = true, string filter = null)
            {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.CheckFileExists = checkFileExists;
            if (!string.IsNullOrEmpty (filter))
                dialog.Filter = filter;
            return ShowFileDialog (dialog, title, ref fileName);
            }

        public static bool? ShowSaveFileDialog (string title, ref string fileName)
            {
            return ShowFileDialog (new Microsoft.Win32.SaveFileDialog(), title, ref fileName);
            }

        private static bool? ShowFileDialog (Microsoft.Win32.FileDialog dialog, string title, ref string fileName)
            {
            dialog.Title = title;
            dialog.FileName = fileName;
            bool? result = dialog.ShowDialog();
            if (result == true)
                fileName = dialog.FileName;
            return result;
            }

        public static bool? ShowBrowsePathDialog (string title, ref string path)
            {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                dialog.Description = title;
                dialog.SelectedPath = path;
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
                path = dialog.SelectedPath;
                return true;
                }
            }

        public static void ShowErrorMessage (string title, string message)
            {
            MessageBox.Show (message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
