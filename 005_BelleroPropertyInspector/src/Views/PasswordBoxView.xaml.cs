/*
 * Code-behind that only loads this user control's XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    public partial class PasswordBoxView : UserControl
    {
        public PasswordBoxView()
        {
            InitializeComponent();
        }
    }
}
