using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for TimeFormatView.xaml
    /// </summary>
    public partial class TimeFormatView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the layout holding the time format combo box.
        /// </summary>
        public TimeFormatView()
        {
            InitializeComponent();
        }
    }
}
