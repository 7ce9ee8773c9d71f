/*
 * Two trigger actions clear a ListBox's selection when their trigger fires. The virtual variant
 * also removes the highlight and zeroes the item count kept for the virtual selection. The other
 * clears only the real selected item.
 */
using Bellero.Infrastructure.DependencyProperties;
using Bellero.Infrastructure.Helpers;
using Bellero.Utilities;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Bellero.Infrastructure.TriggerActions
{
    [CoverageExclude]
    public class ListBoxVirtualSelectionClear : TargetedTriggerAction<ListBox>
    {
        protected override void Invoke(object parameter)
        {
            ListBox lb = AssociatedObject as ListBox;

            if (lb != null)
            {
                // The highlight is cleared first, then the attached count is reset to zero so it
                // agrees with the now empty virtual selection.
                ListBoxHelper.ClearVirtualSelection(lb);
                AttachedProperties.SetVirtualSelectionItemsCount(lb, 0);
                lb.SelectedItem = null;
            }
        }
    }
    [CoverageExclude]
    public class ListBoxSelectionClear : TargetedTriggerAction<ListBox>
    {
        protected override void Invoke(object parameter)
        {
            ListBox lb = AssociatedObject as ListBox;

            if (lb != null)
            {
                lb.SelectedItem = null;
            }
        }
    }
}
