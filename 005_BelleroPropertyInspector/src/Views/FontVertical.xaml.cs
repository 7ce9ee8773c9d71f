/*
 * Code-behind that only loads this user control's XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    public partial class FontVertical : UserControl
    {
        public FontVertical()
        {
            InitializeComponent();
        }
    }
}
