/*
 * Code-behind for a Prism view control that loads its XAML layout; its ViewSortHint of "100"
 * places it among a region's views, where hints are compared as text.
 */
using Bellero.Infrastructure;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.PropertyMarkerMenuItems
{
    [ViewSortHint("100")]
    public partial class ConstantMenuItemView : UserControl, IView
    {
        #region CTOR

        public ConstantMenuItemView()
        {
            InitializeComponent();
        }
        #endregion 
    }
}
