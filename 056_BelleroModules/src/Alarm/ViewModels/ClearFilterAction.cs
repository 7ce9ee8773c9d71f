/*
 * Handles a remove button inside an auto-filter control. The clicked button's CommandParameter is
 * the filter entry. If its runtime type is named TriggerViewModel or MessageViewModel, every entry
 * of that exact type is dropped from the shared FilterChangeAction.FilterItems list, so one click
 * clears all trigger filters or all message filters.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class ClearFilterAction : TargetedTriggerAction<AutoFilterControl>
    {
        [CoverageExcludeAttribute]
        protected override void Invoke(object parameter)
        {
            var routedEventArgs = parameter as System.Windows.RoutedEventArgs;
            Button remove = routedEventArgs?.Source as Button;

            if (remove != null && remove.CommandParameter != null)
            {
                object listItem = remove.CommandParameter;
                // Example: removing one trigger while two triggers and a message are selected
                // leaves only the message.
                if (listItem.GetType().Name.Equals("TriggerViewModel") || listItem.GetType().Name.Equals("MessageViewModel"))
                {
                    List<object> itemsToRemove = FilterChangeAction.FilterItems.Where(fi =>
                    {
                        return fi.GetType().Equals(listItem.GetType());
                    }).ToList();

                    FilterChangeAction.FilterItems.RemoveAll(fi =>
                    {
                        return itemsToRemove.Contains(fi);
                    });
                }
            }
        }
    }
}
