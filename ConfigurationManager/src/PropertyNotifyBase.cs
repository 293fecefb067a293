using System.ComponentModel;

namespace ConfigurationManager.MVVM
    {
    /// <summary>
    /// Base of the view models and models: raises PropertyChanged for the bindings.
    /// </summary>
    class PropertyNotifyBase : INotifyPropertyChanged
        {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged (string propertyName)
            {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
            }
        }
    }
