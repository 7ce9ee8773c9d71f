/*
 * A trigger action for selection changes on an Xceed grid. It takes the last item added in the
 * first selection info, scrolls the target grid to that item and makes it current. A parameter of
 * another type, or a change where nothing was added, is ignored.
 */
using System.Linq;
using System.Windows.Interactivity;
using Xceed.Wpf.DataGrid;

namespace Bellero.CommonControls.DataGrid
{
    public class ScrollAction : TargetedTriggerAction<DataGridControl>
    {
        protected override void Invoke(object parameter)
        {
            var dataGridSelectionChangedEventArgs =
                parameter as DataGridSelectionChangedEventArgs;
            if (dataGridSelectionChangedEventArgs is null)
            {
                return;
            }

            var selectionInfo = dataGridSelectionChangedEventArgs.SelectionInfos.First();

            if (selectionInfo.AddedItems is null)
            {
                return;
            }

            var lastAddItem = selectionInfo.AddedItems.LastOrDefault();

            if (lastAddItem is null)
            {
                return;
            }

            Target.BringItemIntoView(lastAddItem);
            // Scrolling first and then setting CurrentItem leaves the newly selected item both
            // visible and current.
            Target.CurrentItem = lastAddItem;
        }
    }
}
