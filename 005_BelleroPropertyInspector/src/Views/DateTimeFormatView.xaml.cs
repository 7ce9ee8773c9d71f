using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for DateTimeFormatView.xaml
    /// </summary>
    public partial class DateTimeFormatView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the layout holding the date-time format combo box.
        /// </summary>
        public DateTimeFormatView()
        {
            InitializeComponent();
        }
    }
}
