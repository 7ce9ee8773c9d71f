/*
 * Gives an Xceed DataGrid master row its detail rows, which are the Children of a
 * VariableItemViewModel parent.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableDetailDescription : Xceed.Wpf.DataGrid.DataGridDetailDescription
    {
        protected override System.Collections.IEnumerable GetDetailsForParentItem(Xceed.Wpf.DataGrid.DataGridCollectionViewBase parentCollectionView, object parentItem)
        {
            if (parentItem != null)
            {
                VariableItemViewModel parent = parentItem as VariableItemViewModel;
                if (parent != null)
                {
                    if (parent.Children != null)
                    {
                        return parent.Children;
                    }
                }
            }

            // Null is returned when the parent item is null, is not a VariableItemViewModel, or
            // has no Children, so such a row gets no details.
            return null;
        }
    }
}
