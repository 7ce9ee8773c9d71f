using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for DoubleValueView.xaml
    /// </summary>
    public partial class DoubleValueView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the layout holding the double up-down control.
        /// </summary>
        public DoubleValueView()
        {
            InitializeComponent();
        }
    }
}
