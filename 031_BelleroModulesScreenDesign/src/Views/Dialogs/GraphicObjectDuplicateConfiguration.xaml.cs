/*
 * Code-behind for a user control that only loads its XAML layout; the inherited DataContext
 * satisfies Prism's IView interface.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.ScreenDesign.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for GraphicObjectDuplicateConfiguration.xaml
    /// </summary>
    public partial class GraphicObjectDuplicateConfiguration : UserControl, IView
    {
        public GraphicObjectDuplicateConfiguration()
        {
            InitializeComponent();
        }
    }
}
