/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    public partial class FramesControl : UserControl
    {
        public FramesControl()
        {
            InitializeComponent();
        }
    }
}
