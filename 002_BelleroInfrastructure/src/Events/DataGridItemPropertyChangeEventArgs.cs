/*
 * EventArgs holding the selected row item and the modified column, both untyped and still settable
 * after construction; it is the EquipmentPropertyChangedEvent payload.
 */
using System;

namespace Bellero.Infrastructure.Events
{
    public class DataGridItemPropertyChangeEventArgs : EventArgs
    {
        public DataGridItemPropertyChangeEventArgs(object selectedRowItem, object modifiedColumn)
        {
            SelectedRowItem = selectedRowItem;
            ModifiedColumn = modifiedColumn;
        }

        public object SelectedRowItem { get; set; }
        public object ModifiedColumn { get; set; }
    }
}
