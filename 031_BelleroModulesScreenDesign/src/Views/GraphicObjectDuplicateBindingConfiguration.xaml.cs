/*
 * Code-behind for a duplicate-binding configuration view of graphic objects; construction only
 * loads the XAML-defined content and does nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views
{
    /// <summary>
    /// Interaction logic for GraphicObjectDuplicateBindingConfiguration.xaml
    /// </summary>
    public partial class GraphicObjectDuplicateBindingConfiguration : UserControl
    {
        public GraphicObjectDuplicateBindingConfiguration()
        {
            InitializeComponent();
        }
    }
}
