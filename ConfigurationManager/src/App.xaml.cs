using System.Windows;

namespace ConfigurationManager.View
    {
    public partial class App : Application
        {
        }
    }
