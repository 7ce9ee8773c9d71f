/*
 * Code-behind for a plain user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.StrokeArrowStyle
{
    /// <summary>
    /// Interaction logic for EndArrowStyleView.xaml
    /// </summary>
    public partial class EndArrowStyleView : UserControl
    {
        public EndArrowStyleView()
        {
            InitializeComponent();
        }
    }
}
