/*
 * Code-behind for the target menu item view. IView marks it as a Prism MVVM view, and the
 * constructor only loads its XAML content.
 */
namespace Bellero.PropertyInspector.Views.PropertyMarkerMenuItems
{
    using Microsoft.Practices.Prism.Mvvm;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TargetMenuItemView
    /// </summary>
    public partial class TargetMenuItemView : UserControl, IView
    {
        #region Constructors

        public TargetMenuItemView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
