/*
 * Grid row that wraps a PropertyObject through the generic GridViewItem base and adds nothing of
 * its own.
 */
using Bellero.Core.TabManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems
{
    public class AlarmBindingRowItem : GridViewItem<PropertyObject>
    {
        public AlarmBindingRowItem(PropertyObject propertyObject)
            : base(propertyObject)
        {
        }
    }
}
