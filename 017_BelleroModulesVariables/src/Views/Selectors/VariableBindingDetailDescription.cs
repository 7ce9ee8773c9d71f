/*
 * Supplies Xceed DataGrid detail rows: for a VariableBindingInfo parent the details are its
 * Children collection, and any other parent item yields null.
 */
namespace Bellero.Modules.Variables.Views.Selectors
{
    using System.Collections;
    using Bellero.Modules.Variables.ViewModels;
    using Microsoft.Practices.Prism.Mvvm;
    using Xceed.Wpf.DataGrid;

    /// <summary>
    /// CLass of variable binding detail
    /// </summary>
    public class VariableBindingDetailDescription : DataGridDetailDescription
    {
        protected override IEnumerable GetDetailsForParentItem(DataGridCollectionViewBase parentCollectionView, object parentItem) => (parentItem as VariableBindingInfo)?.Children;
    }
}
