/*
 * Code-behind for the reset menu item view, marked as a Prism view. Its ViewSortHint of "90" sets
 * its position among other region views, which are ordered by comparing hint strings.
 */
namespace Bellero.PropertyInspector.Views.PropertyMarkerMenuItems
{
    using Microsoft.Practices.Prism.Mvvm;
    using Microsoft.Practices.Prism.Regions;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ResetMenuItemView
    /// </summary>
    [ViewSortHint("90")]
    public partial class ResetMenuItemView : UserControl, IView
    {
        #region Constructors

        public ResetMenuItemView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
