/*
 * Keeps a process-wide filter selection in step with a ListBox. On each SelectionChanged, added
 * TriggerViewModel or MessageViewModel items are appended to the static FilterItems list and
 * removed ones are taken out; other item types are ignored. CustomFilterCriterion reads this list
 * to decide matches, and ClearFilterAction prunes it.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class FilterChangeAction : TargetedTriggerAction<ListBox>
    {
        /// <summary>
        /// Shared by every instance and created by the first constructor call; it is null until an
        /// instance exists.
        /// </summary>
        public static List<object> FilterItems;

        [CoverageExcludeAttribute]
        public FilterChangeAction()
        {
            if (FilterItems == null)
            {
                FilterItems = new List<object>();
            }
        }

        [CoverageExcludeAttribute]
        protected override void Invoke(object parameter)
        {
            SelectionChangedEventArgs e = parameter as SelectionChangedEventArgs;
            if (e != null)
            {
                this.UpdateSelectedFilter(e);
            }
        }

        [CoverageExcludeAttribute]
        private void UpdateSelectedFilter(SelectionChangedEventArgs selectionDetails)
        {
            foreach (var filterItem in selectionDetails.AddedItems)
            {
                if (filterItem.GetType().Name.Equals("TriggerViewModel") || filterItem.GetType().Name.Equals("MessageViewModel"))
                {
                    FilterItems.Add(filterItem);
                }
            }

            foreach (var filterItem in selectionDetails.RemovedItems)
            {
                if (filterItem.GetType().Name.Equals("TriggerViewModel") || filterItem.GetType().Name.Equals("MessageViewModel"))
                {
                    // List.Remove takes out only the first equal entry, so an item added twice
                    // needs two removals.
                    FilterItems.Remove(filterItem);
                }
            }
        }
    }
}
