/*
 * Supports the panel tree view model with paste progress reporting, choosing a start screen id
 * before a paste, re-raising selection handling, refreshing labels and text search over the panel
 * trees. Search walks the first two module trees and marks each leaf panel whose label lacks the
 * search text as not matching, recording it in noSearchMatchItems. ClearSearch later sets every
 * recorded item back to matching. The event args class at the end carries a property name, its old
 * and new values and the object holding state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Screens;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.ProgressBar;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Modules.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Properties;
using Bellero.ScriptServices.Interfaces;
using Bellero.Infrastructure.Extensions;
using WPFLocalizeExtension.Extensions;
using Microsoft.CodeAnalysis;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Bellero.Modules.ScreenDesign.ViewModels
{

    #region PanelTreeViewModel

    public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IUniverseItemViewModel, IUndoable, IPanelTree, IDeselectUniverseItem
    {
        #region Methods

        /// <summary>
        /// Reads eventAggregator into a local once, so the null check and the publish use the same
        /// reference; a missing aggregator or event means the progress value is dropped silently.
        /// </summary>
        private void PublishCopyPasteProgressValueUpdatedEvent(double progress)
        {
            var aggregator = eventAggregator;
            if (aggregator == null) return;

            var anEvent = aggregator.GetEvent<CopyPasteProgressValueUpdated>();
            if (anEvent == null) return;

            anEvent.Publish(progress);
        }

        [CoverageExclude]
        private void ShowProgressBar()
        {
            // The resource keys get the main localization assembly prefix, so title and message
            // come from that assembly's resources.
            var title = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "DLG_TITLE_PASTE_PROGRESS");
            var messageText = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "DLG_TEXT_PASTE_PROGRESS");
            var progressBarViewModel = ProgressBarViewModel.GetInstance(dialogService, eventAggregator);
            // Configures a determinate bar starting at 0, with its value text shown and the cancel
            // button collapsed, so the user cannot cancel the paste from this dialog.
            progressBarViewModel.ProgressBarParameter = new ProgressBarParameter { IsIndeterminate = false, IsOpen = false, Title = title, Value = 0, IsValueTextVisible = true, Message = messageText, IsCancelVisible = Visibility.Collapsed };

            progressBarViewModel.ShowProgressBar(false);
        }


        /// <summary>
        /// Returns false only when an item is selected and the dialog is not confirmed; with no
        /// selection it returns true and leaves startScreenIdForPaste as it was.
        /// </summary>
        private bool SetStartScreenId()
        {
            if (mSelectedItem != null)
            {
                List<int> lst = new List<int>();
                var newPanelDialog = new NewPanelDialog(ContainerModels, lst, false, mSelectedItem?.Type);
                bool? success = dialogService.ShowDialogWindow(newPanelDialog, newPanelDialog);
                // A null result, where the dialog closed without an answer, aborts just like an
                // explicit false.
                if (success != true) return false;

                startScreenIdForPaste = newPanelDialog.NewScreenId;
            }

            return true;
        }

        /// <summary>
        /// Raises the selection changed handling for the currently selected items.
        /// </summary>
        public void RaiseSelectionChanged()
        {
            // Wraps a copy of the whole current selection in an Add notification, so the handler
            // treats every selected item as newly added.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, SelectedItems.ToList());
            OnSelectedItemsCollectionChanged(SelectedItems, args);
        }

        private void SetSelectedItemsFromModel(ScreenDesignItemType screenDesignItemType)
        {
            // Only fills an empty selection: it walks the tree model for the given type, self
            // first and then its descendants through Children, and adds the first item flagged
            // IsSelected; if none is flagged, the selection stays empty.
            if (SelectedItems.Count == 0)
            {
                var first = ((dataAccessService.GetTreeModel(screenDesignItemType) as IUniverseItem)).DescendantsAndSelf(x => x.Children).FirstOrDefault(r => r.IsSelected);
                if (first != null) SelectedItems.Add(first);
            }

        }

        /// <summary>
        /// Updates the display label of the item and of all its descendants.
        /// </summary>
        /// <param name="universeItem">The item to update.</param>
        private void UpdateUniverseItemDisplayText(IUniverseItem universeItem)
        {
            // Children are updated before their parent, so a parent's label refresh runs after all
            // of its descendants; a null item does nothing.
            var children = universeItem?.Children;
            children?.ForEach(i =>
            {
                UpdateUniverseItemDisplayText(i);
            });
            universeItem?.UpdateDisplayLabel();
        }

        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            // Accepts only items that implement ITreeModel.
            return item is ITreeModel;
        }

        public void ClearSearch()
        {
            // Sets each item recorded by earlier searches back to matching.
            if (noSearchMatchItems != null && noSearchMatchItems.Count > 0)
            {
                foreach (IUniverseItem item in noSearchMatchItems)
                    item.IsSearchMatch = true;
            }
        }

        public void Search(string searchText)
        {
            // Searches ModuleData entries 0 and 1 only.
            for (var i = 0; i < 2; i++)
            {
                Search(searchText, ModuleData[i]);
            }
        }

        public enum ItemType
        {
            Folder,
            Panel
        }


        private void Search(string searchText, IUniverseItem universeItem)
        {
            // Any node with children is only recursed into, so folders are never tested
            // themselves; a leaf that is not IPanelTreeModel is ignored. For example, searching
            // "ala" under a folder holding "Main" and "Alarm" marks "Main" as not matching and
            // leaves "Alarm" untouched.
            if (universeItem != null && universeItem.Children.Count > 0)
            {
                foreach (IUniverseItem item in universeItem.Children)
                    Search(searchText, item);
            }
            else if (universeItem is IPanelTreeModel)
            {
                // Compares under the current culture and ignores case.
                bool isMatch = universeItem.DisplayLabel.CaseInsensitiveContains(searchText,System.StringComparison.CurrentCultureIgnoreCase);
                if (!isMatch)
                {
                    // Matching leaves are never set to true here, so a panel keeps its match flag
                    // until ClearSearch restores it.
                    universeItem.IsSearchMatch = false;
                    noSearchMatchItems.Add(universeItem);
                }
            }

        }



        #endregion Methods
    }

    #endregion PanelTreeViewModel

    /// <summary>
    /// Represents an event that carries information about a property change along with its state.
    /// </summary>
    public class PropertyObjectWithStateEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the new value of the property after the change.
        /// </summary>
        public object NewValue { get; set; }

        /// <summary>
        /// Gets or sets the old value of the property before the change.
        /// </summary>
        public object OldValue { get; set; }

        /// <summary>
        /// Gets or sets the name of the property that was changed.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the property object that includes state information related to the event.
        /// </summary>
        public IPropertyObjectWithState PropertyObject { get; set; }
    }
}
