/*
 * Code-behind for a WPF user control that only loads its markup and adds no logic of its own.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    /// <summary>
    /// Interaction logic for ExpressionEditorBrowserView.xaml
    /// </summary>
    public partial class ExpressionEditorBrowserView : UserControl
    {
        public ExpressionEditorBrowserView()
        {
            InitializeComponent();
        }
    }
}
