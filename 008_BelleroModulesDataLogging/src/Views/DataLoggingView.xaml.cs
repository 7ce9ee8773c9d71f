using System.Windows.Controls;

namespace Bellero.Modules.DataLogging.Views
{
    /// <summary>
    /// Interaction logic for DataLoggingView.xaml
    /// </summary>
    public partial class DataLoggingView : UserControl
    {
        public DataLoggingView()
        {
            // This view adds no logic beyond loading its XAML.
            InitializeComponent();
        }
    }
}
