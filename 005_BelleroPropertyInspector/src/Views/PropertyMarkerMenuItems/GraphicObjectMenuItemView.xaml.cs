/*
 * Code-behind for the graphic object menu item view. IView marks it as a Prism MVVM view, and the
 * constructor only loads its XAML content.
 */
namespace Bellero.PropertyInspector.Views.PropertyMarkerMenuItems
{
    using Microsoft.Practices.Prism.Mvvm;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GraphicObjectMenuItemView
    /// </summary>
    public partial class GraphicObjectMenuItemView : UserControl, IView
    {
        #region Constructors

        public GraphicObjectMenuItemView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
