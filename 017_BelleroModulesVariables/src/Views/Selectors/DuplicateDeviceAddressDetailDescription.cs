/*
 * Supplies Xceed DataGrid detail rows: for a DuplicateDeviceAddressItemViewModel parent the
 * details are its Children, and any other item yields null.
 */
namespace Bellero.Modules.Variables.Views.Selectors
{
    using System.Collections;
    using Bellero.Modules.Variables.ViewModels;
    using Microsoft.Practices.Prism.Mvvm;
    using Xceed.Wpf.DataGrid;

    /// <summary>
    /// Class of duplicate device address detail
    /// </summary>
    public class DuplicateDeviceAddressDetailDescription : DataGridDetailDescription
    {
        protected override IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem) => (parentItem as DuplicateDeviceAddressItemViewModel)?.Children;
    }
}
