/*
 * Supplies the detail rows of a master/detail Xceed DataGrid. When the grid asks for a parent
 * item's details, it gets that item's Children collection, but only if the item is an
 * AllLoggingGroupItemViewModel whose Children is set.
 */
using Bellero.Modules.DataLogging.ViewModels;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public class AllDataLoggingDetailDescription : DataGridDetailDescription
    {
        #region Constructor

        public AllDataLoggingDetailDescription()
        {
        }

        #endregion Constructor

        #region Override methods

        protected override System.Collections.IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem)
        {
            // The 'as' cast gives null for items of any other type, so those items end at the same
            // null result as a group item that has no Children.
            AllLoggingGroupItemViewModel parentVm = parentItem as AllLoggingGroupItemViewModel;
            if (parentVm != null)
            {
                if (parentVm.Children != null)
                {
                    return parentVm.Children;
                }
            }
            return null;
        }

        #endregion Override methods
    }
}
