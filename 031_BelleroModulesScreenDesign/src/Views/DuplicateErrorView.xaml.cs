/*
 * Code-behind of a WPF user control; InitializeComponent loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    public partial class DuplicateErrorView : UserControl
    {
        public DuplicateErrorView()
        {
            InitializeComponent();
        }
    }
}
