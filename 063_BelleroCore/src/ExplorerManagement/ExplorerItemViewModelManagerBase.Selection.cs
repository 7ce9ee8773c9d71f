using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.Core.Events;
using Domain.Core.Common;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>
    /// The explorer's selection: the items selected in its tree and the branch they stand in; selecting an item
    /// opens its view (the branch names the navigation, the screen controller that supports it opens the view).
    /// </summary>
    public abstract partial class ExplorerItemViewModelManagerBase
    {
        private ExplorerItemViewModelBase _selectedExplorerItemViewModel;

        public ObservableCollection<ExplorerItemBase> SelectedItems { get; } = new ObservableCollection<ExplorerItemBase>();

        /// <summary>The branch of the last selected item.</summary>
        public ExplorerItemViewModelBase SelectedExplorerItemViewModel
        {
            get => _selectedExplorerItemViewModel;
            set => SetProperty(ref _selectedExplorerItemViewModel, value);
        }

        /// <summary>
        /// Selects an item whose objects changed (added, moved, the one left after a delete) and opens its view. An
        /// item that is already the selection opens its view again only when <paramref name="forceNavigation"/>.
        /// </summary>
        public void NavigateToExplorerItemOnObjectModified(ExplorerItemBase explorerItem, bool forceNavigation = false)
        {
            if (explorerItem == null)
            {
                return;
            }

            var alreadySelected = SelectedItems.Count == 1 && SelectedItems[0] == explorerItem;
            SelectItems(new[] { explorerItem });
            if (alreadySelected && !forceNavigation)
            {
                return;
            }

            var navigation = explorerItem.Root?.CreateNavigationEventArgs(explorerItem);
            if (navigation != null)
            {
                UiServiceProvider.Resolve<IEventManager>()?.Publish(navigation);
            }
        }

        /// <summary>Makes the items the explorer's selection (a navigation shows what it opened), the last one current.</summary>
        internal void SelectItems(IList<ExplorerItemBase> explorerItems)
        {
            SelectedItems.Clear();
            foreach (var explorerItem in explorerItems)
            {
                SelectedItems.Add(explorerItem);
            }

            var last = explorerItems.LastOrDefault();
            SelectedExplorerItemViewModel = last?.Root;
            if (last != null)
            {
                last.Root.IsExpanded = true;
                last.Root.OnSelectedItemChanged(last);
                if (explorerItems.Count > 1)
                {
                    last.Root.OnMultipleItemSelected();
                }
            }
        }
    }
}
