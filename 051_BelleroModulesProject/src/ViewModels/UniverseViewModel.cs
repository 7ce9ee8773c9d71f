/*
 * Hosts the universe items of a tool pane. Add buffers the item view models until the count read
 * from ResourceHelper.ProjectExplorerItemCount is reached, then publishes them sorted by OrderID
 * and builds one pin entry per item. Tree clicks go through OnTreeViewItemClick to the item chosen
 * by SetSelectedItem, and copy, delete, paste, search and undo act on that same item. Pinning
 * fills ScopedUniverseItems and leaves full view, while full view empties them again. Event
 * aggregator subscriptions clear selections across all items and start or stop the progress
 * indicator. All of this works through the one shared universeModel.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using System;
    using System.Windows;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.Commands;

    using BRASANO.BRASANOCore.Interfaces.Internal;
    using WPFLocalizeExtension.Extensions;

    using DomainLayer.Interface.Models.Universe;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Universe;
    using Bellero.Modules.Project.Models;
    using Constants = Bellero.Modules.Project.Constants;

    /// <summary>
    /// Acts as the universe pane's copy, paste, undo and delete target by passing each request on
    /// to UniverseModel.SelectedUniverseItem.
    /// </summary>
    public class UniverseViewModel : Tool, IUniverseViewModel, ICopyPaste, IUndoable, IDelete
    {
        /// <summary>
        /// Resolved from the container in the constructor.
        /// </summary>
        private Bellero.SharedInterfaces.Interfaces.IApplicationStates applicationStates;
        /// <summary>
        /// Backing field for IsFullViewMode, also read by CanSetFulledViewMode to enable the full
        /// view command.
        /// </summary>
        private bool isFullViewMode;
        private Bellero.Infrastructure.Interfaces.IProgressService progressService;
        private IRegionManager regionManager;
        private DelegateCommand searchCommand;
        private DelegateCommand setFullViewMode;
        /// <summary>
        /// Takes the pin entry whose IsPinned state has just changed.
        /// </summary>
        private DelegateCommand<UniverseItemToBePinned> setScopeViewMode;

        /// <summary>
        /// Collects the added universe items until all of them are loaded.
        /// </summary>
        IList<IUniverseItemViewModel> tempUniverseItemHolder;

        /// <summary>
        /// Holds the loaded item count.
        /// </summary>
        int totalUniverseItemsCount;
        /// <summary>
        /// Holds all item collections and the current selection; it is created once in the
        /// constructor and disposed with this view model.
        /// </summary>
        private Universe universeModel;
        string _searchText;

        /// <summary>
        /// Holds the loading message.
        /// </summary>
        string loadingText;


        /// <summary>
        /// The container comes from the "IocContainer" resource, and the expected item count is
        /// read only here, so Add compares every later call against this single snapshot.
        /// </summary>
        public UniverseViewModel(IRegionManager regionManager)
        {
            this.regionManager = regionManager;
            this.Id = "Universe";

            this.universeModel = new Universe();
            this.universeModel.UniverseItems = new ObservableCollection<IUniverseItemViewModel>();
            this.universeModel.PinAbleItems = new ObservableCollection<UniverseItemToBePinned>();
            this.universeModel.ScopedUniverseItems = new ObservableCollection<IUniverseItemViewModel>();
            this.OnPropertyChanged("UniverseModel");

            // Both clicks share one handler, and the flag picks OnDoubleClicked or OnSingleClicked
            // on the selected item.
            this.SingleClick = new DelegateCommand<object>(parameter => this.OnTreeViewItemClick(parameter));
            this.DoubleClick = new DelegateCommand<object>(parameter => this.OnTreeViewItemClick(parameter, true));

            this.setScopeViewMode = new DelegateCommand<UniverseItemToBePinned>(SetScopedViewMode);
            // Full view can be requested only while scoped, so the command is disabled at start,
            // because isFullViewMode is set to true just below.
            this.setFullViewMode = new DelegateCommand(SetFulledViewMode, CanSetFulledViewMode);
            this.searchCommand = new DelegateCommand(Search, CanSearch);
            this.isFullViewMode = true;

            IUnityContainer iocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.applicationStates = iocContainer.Resolve<Bellero.SharedInterfaces.Interfaces.IApplicationStates>();
            this.progressService = iocContainer.Resolve<Bellero.Infrastructure.Interfaces.IProgressService>();

            IEventAggregator eventAggregator = iocContainer?.Resolve<IEventAggregator>();

            if (eventAggregator != null)
            {
                // Publishing this event clears every selected tree node in every universe item
                // view model; the payload is ignored.
                eventAggregator.GetEvent<DeselectUniversalViewItemEvent>()?.Subscribe(this.OnDeselectUniverseSelectedItem);
                // A true payload starts the progress indicator and false ends it.
                eventAggregator.GetEvent<LoadingProgressBar>()?.Subscribe(this.LoadingProgressBarShowOrHide);
            }

            // With a count of 3, the third call to Add publishes the items.
            this.totalUniverseItemsCount = ResourceHelper.ProjectExplorerItemCount;
        }

        /// <summary>
        /// Maps the LoadingProgressBar payload onto the progress service: true calls StartProgress
        /// and false calls EndProgress.
        /// </summary>
        private void LoadingProgressBarShowOrHide(bool flag)
        {
            if (flag)
            {
                this.ShowLoadingProgressBar();
            }

            else
            {
                this.HideLoadingProgressBar();
            }
        }

        public event EventHandler<UniverseHeaderChangedEventArgs> UniverseTreeHeaderChanged;

        /// <summary>
        /// Gets a value indicating whether [CopyCommand].
        /// </summary>
        public bool CanCopy
        {
            get
            {
                // Copying needs this pane to be selected and the selected item to allow it; Copy
                // itself does no checks, so it relies on this being true.
                return this.IsSelected &&
                    this.universeModel != null &&
                     this.universeModel.SelectedUniverseItem != null &&
                     this.universeModel.SelectedUniverseItem.CanCopy;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [CutCommand].
        /// </summary>
        public bool CanCut
        {
            get
            {
                // Always false, so Cut, which is empty, never does anything through the pane.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [DeleteCommand].
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Same guard as CanCopy; Delete calls the selected item without a null check.
                return this.IsSelected &&
                    this.universeModel != null &&
                     this.universeModel.SelectedUniverseItem != null &&
                     this.universeModel.SelectedUniverseItem.CanDelete;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [PasteCommand].
        /// </summary>
        public bool CanPaste
        {
            get
            {
                // Same guard as CanCopy; Paste calls the selected item without a null check.
                return this.IsSelected &&
                    this.universeModel != null &&
                     this.universeModel.SelectedUniverseItem != null &&
                     this.universeModel.SelectedUniverseItem.CanPaste;
            }
        }

        /// <summary>
        /// The display name
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Looked up again on every read, so a language change shows up at once, unlike
                // LoadingText.
                return LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + Localization.UniverseTitle);
            }
        }

        /// <summary>
        /// Gets or sets the DoubleClick  command
        /// </summary>
        public DelegateCommand<object> DoubleClick { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether full view mode is selected or not.
        /// </summary>
        public bool IsFullViewMode
        {
            get
            {
                return this.isFullViewMode;
            }

            set
            {
                this.isFullViewMode = value;
                // Does not refresh the full view command; every caller that changes the mode calls
                // setFullViewMode.RaiseCanExecuteChanged itself.
                this.OnPropertyChanged("IsFullViewMode");
            }
        }

        public DelegateCommand SearchCommand
        {
            get { return this.searchCommand; }
        }

        public string SearchText
        {
            get { return this._searchText; }
            set
            {
                this._searchText = value;
                this.OnPropertyChanged("SearchText");

                // IsNullOrWhiteSpace already covers null and empty, so text like "  " also clears
                // the search on the selected item instead of searching.
                if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
                {
                    this.universeModel?.SelectedUniverseItem?.ClearSearch();
                }

                // CanSearch always returns true, so this only asks bound controls to check the
                // command again.
                this.SearchCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets the command for full view.
        /// </summary>
        public ICommand SetFullViewMode
        {
            get { return this.setFullViewMode; }
        }

        /// <summary>
        /// Gets the command for pinned view.
        /// </summary>
        public ICommand SetScopeViewMode
        {
            get { return this.setScopeViewMode; }
        }

        /// <summary>
        /// Gets or sets the SingleClick  command
        /// </summary>
        public DelegateCommand<object> SingleClick { get; set; }

        /// <summary>
        /// Gets the toolBar height.
        /// </summary>
        public int ToolBarHeight
        {
            get { return Constants.ViewConstants.UniverseToolBarHeight; }
        }

        /// <summary>
        /// Gets the undo/redo stack of the selected universe item.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // The selected item is cast to IUndoable, so it must implement it; with no
                // selection there is no stack and null is returned.
                if (this.UniverseModel.SelectedUniverseItem != null)
                {
                    return ((IUndoable)this.UniverseModel.SelectedUniverseItem).UndoRedoStack;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the universe model.
        /// </summary>
        public Universe UniverseModel
        {
            get { return this.universeModel; }
        }

        /// <summary>
        /// Gets the loading message.
        /// </summary>
        private string LoadingText
        {
            get
            {
                // Localized once on first access and cached, so later language changes do not
                // update the loading message.
                return this.loadingText ?? (this.loadingText = LocExtension.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + "TXT_LOADING"));
            }
        }

        /// <summary>
        /// It will add the UniverseItemViewModel to UniverseItems collection.
        /// </summary>
        /// <param name="universeItemViewModel">UniverseItemViewModel.</param>
        public void Add(IUniverseItemViewModel universeItemViewModel)
        {
            // The buffer is created on demand and reset to null after publishing, so each batch of
            // expected items starts empty.
            if (this.tempUniverseItemHolder == null)
            {
                this.tempUniverseItemHolder = new List<IUniverseItemViewModel>();
            }

            this.tempUniverseItemHolder.Add(universeItemViewModel);

            // Publishing happens only when the buffered count equals the expected count exactly;
            // after that the next Add starts a new buffer.
            if (this.tempUniverseItemHolder.Count == this.totalUniverseItemsCount)
            {
                // UniverseItems gets a new collection sorted by OrderID instead of being filled in
                // place, so bindings see the change through the model.
                this.universeModel.UniverseItems = new ObservableCollection<IUniverseItemViewModel>(from x in this.tempUniverseItemHolder orderby x.OrderID select x);
                // Pin entries are appended in the same OrderID order, but PinAbleItems is not
                // emptied first; ClearData does that before a reload.
                this.PreparePinableItems(from x in this.tempUniverseItemHolder orderby x.OrderID select x);
                this.tempUniverseItemHolder = null;
            }
        }

        /// <summary>
        /// Copy Universe Item.
        /// </summary>
        public void Copy()
        {
            this.universeModel.SelectedUniverseItem.Copy();
        }

        /// <summary>
        /// Cutting is not supported.
        /// </summary>
        public void Cut()
        {
        }

        /// <summary>
        /// Delete Universe Item.
        /// </summary>
        public void Delete()
        {
            this.universeModel.SelectedUniverseItem.Delete();
        }

        /// <summary>
        /// If the Universe tree Header has changed then it will call this method.
        /// </summary>
        /// <param name="oldUniverseItemViewModel">old UniverseItemViewModel.</param>
        /// <param name="newUniverseItemViewModel">new UniverseItemViewModel.</param>
        public void OnUniverseTreeHeaderChanged(IUniverseItemViewModel oldUniverseItemViewModel, IUniverseItemViewModel newUniverseItemViewModel)
        {
            // Handlers run before the toolbar is removed and the old item is deselected, and the
            // model still holds the old selection at that point.
            if (this.UniverseTreeHeaderChanged != null)
            {
                UniverseHeaderChangedEventArgs universeArgs = new UniverseHeaderChangedEventArgs(oldUniverseItemViewModel, newUniverseItemViewModel);
                this.UniverseTreeHeaderChanged(this, universeArgs);
            }

            // Removes every view from the "UniverseToolbarRegion", so no toolbar from the old item
            // stays.
            this.RemoveToolBarView();

            // On the first selection there is no old item, so only the event and the toolbar
            // cleanup happen.
            if (oldUniverseItemViewModel != null)
            {
                IDeselectUniverseItem deselectComponent = oldUniverseItemViewModel as IDeselectUniverseItem;
                deselectComponent?.DeselectUniverseItems();

                // Root Universe Item Of a particular child item.
                IUniverseItem item = oldUniverseItemViewModel.RootUniverseItem;

                // Deselect all the child items from the System explorer.
                this.DeselectUniverseSelectedItems(item, true);
            }
        }

        /// <summary>
        /// Paste Universe Item.
        /// </summary>
        public void Paste()
        {
            this.universeModel.SelectedUniverseItem.Paste();
        }

        /// <summary>
        /// This will raise the selection changed event of the selected universe item.
        /// </summary>
        public void RaiseSelectionChanged()
        {
            (this.UniverseModel?.SelectedUniverseItem as IDeselectUniverseItem)?.RaiseSelectionChanged();
        }

        /// <summary>
        /// It will remove the UniverseItemViewModel from the universeItems collection.
        /// </summary>
        /// <param name="universeItemViewModel">UniverseItemViewModel object.</param>
        public void Remove(IUniverseItemViewModel universeItemViewModel)
        {
            // Removes the item only from UniverseItems; its pin entry and any scoped entry stay.
            if (this.universeModel.UniverseItems.Contains(universeItemViewModel))
            {
                this.universeModel.UniverseItems.Remove(universeItemViewModel);
            }
        }

        /// <summary>
        /// When a particular Item gets a single click the it will set the UniverseModel.SelectedUniverseItem to the
        /// item.
        /// </summary>
        /// <param name="item">Item that has been clicked.</param>
        public void SetSelectedItem(IUniverseItemViewModel item)
        {
            // A null item leaves the selection unchanged, and picking the current item again
            // raises no header change.
            if (item == null)
            {
                return;
            }

            if (this.universeModel.SelectedUniverseItem != item)
            {
                // Called before the assignment so OnUniverseTreeHeaderChanged gets the previous
                // item as old and can deselect it.
                this.OnUniverseTreeHeaderChanged(this.universeModel.SelectedUniverseItem, item);
                this.universeModel.SelectedUniverseItem = item;
            }
        }

        /// <summary>
        /// Returns to an empty full view; UniverseItems is cleared in place, while Add later swaps
        /// in a new collection.
        /// </summary>
        internal void ClearData()
        {
            this.IsFullViewMode = true;
            // Needed because the IsFullViewMode setter does not refresh the command's enabled
            // state.
            this.setFullViewMode.RaiseCanExecuteChanged();
            this.universeModel.SelectedUniverseItem = null;
            this.universeModel.PinAbleItems.Clear();
            this.universeModel.ScopedUniverseItems.Clear();
            this.universeModel.UniverseItems.Clear(); 
        }

        /// <summary>
        /// Attaches a WPF element to this view model's region manager under the given name;
        /// anything that is not a DependencyObject is ignored.
        /// </summary>
        internal void RegisterRegion(object control, string regionName)
        {
            DependencyObject element = control as DependencyObject;

            if (element != null)
            {
                RegionManager.SetRegionName(element, regionName);
                RegionManager.SetRegionManager(element, this.regionManager);
            }
        }

        /// <summary>
        /// Only detaches the region manager; the region name set by RegisterRegion stays on the
        /// element.
        /// </summary>
        internal void UnregisterRegion(object control)
        {
            DependencyObject element = control as DependencyObject;

            if (element != null)
            {
                RegionManager.SetRegionManager(element, null);
            }
        }

        /// <summary>
        /// It will dispoe all the UniverseItemViewModels created.
        /// </summary>
        /// <param name="disposing">boolean value.</param>
        protected override void Dispose(bool disposing)
        {
            // Base cleanup runs first; the model with its item view models is disposed only on an
            // explicit dispose, not from a finalizer.
            base.Dispose(disposing);

            if (disposing)
            {
                this.universeModel.Dispose();
            }
        }

        private bool CanSearch()
        {
            return true;
        }

        private bool CanSetFulledViewMode()
        {
            // Enabled only in scoped view, so pressing full view while already in it is blocked.
            return !this.isFullViewMode;
        }

        private void ClearPins()
        {
            // Sets IsPinned to false on every pinned entry so the pin controls match the emptied
            // scoped list.
            foreach (UniverseItemToBePinned item in this.universeModel.PinAbleItems)
            {
                if (item.IsPinned)
                {
                    item.IsPinned = false;
                }
            }
        }

        /// <summary>
        /// Walks the ModuleData root nodes of each given view model and deselects their whole
        /// subtrees.
        /// </summary>
        private void DeselectAllUniverseSelectedItems(IEnumerable<Bellero.Infrastructure.Universe.IUniverseItemViewModel> selectedUniItems)
        {
            if (selectedUniItems != null)
            {
                foreach (var uniItem in selectedUniItems)
                {
                    foreach (var item in uniItem.ModuleData)
                    {
                        this.DeselectUniverseSelectedItems(item);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive: the node and all its descendants lose IsSelected, and the recursive calls
        /// pass the default false, so the sibling pass happens only on the top call.
        /// </summary>
        private void DeselectUniverseSelectedItems(IUniverseItem universeItem, bool deselectAllChildren = false)
        {
            if (universeItem != null)
            {
                if (universeItem.IsSelected)
                {
                    universeItem.IsSelected = false;
                }

                if (universeItem.Children != null)
                {
                    foreach (IUniverseItem item in universeItem.Children)
                    {
                        this.DeselectUniverseSelectedItems(item);
                    }
                }

                // For node X with a parent P and the flag set, every child of P, X included, is
                // deselected with its subtree after X's own subtree.
                if (universeItem.UniverseParent != null && universeItem.UniverseParent.Children != null && deselectAllChildren)
                {
                    foreach (IUniverseItem childUniverseItem in universeItem.UniverseParent.Children)
                    {
                        this.DeselectUniverseSelectedItems(childUniverseItem);
                    }
                }
            }
        }

        private void HideLoadingProgressBar()
        {
            this.progressService?.EndProgress();
        }

        private void OnDeselectUniverseSelectedItem(object obj)
        {
            // Get all the selected universe items.
            IEnumerable<IUniverseItemViewModel> selectedUniItems = from uniItem in this.universeModel.UniverseItems
                                                                   where uniItem.SelectedItems.Count > 0
                                                                   select uniItem;

            // Deselect selected universe items.
            this.DeselectAllUniverseSelectedItems(selectedUniItems);
        }

        private void OnTreeViewItemClick(object clickedUniverseItem, bool isDoubleClick = false)
        {
            // The indicator is shown and the pane marked inactive and unselected while the click
            // is handled, and all three are reversed at the end whether or not the click was
            // handled.
            this.ShowLoadingProgressBar();
            this.IsSelected = false;
            this.IsActive = false;

            // While viewing a exploration with a subset of searched items, clicking over a item which not in 
            // the current search list should be ignored and the current selected item will be retained
            if (clickedUniverseItem != null && clickedUniverseItem is IUniverseItem && UniverseModel != null && UniverseModel.SelectedUniverseItem != null && UniverseModel.SelectedUniverseItem.CanHandleUniverseItem(clickedUniverseItem as IUniverseItem))
            {
                // Deselect all the selected item which are not the part of the
                // currently clicked universe item root.

                // Get all the selected universe items.
                IEnumerable<IUniverseItemViewModel> selectedUniItems = from uniItem in this.universeModel.UniverseItems
                                                                       where uniItem.SelectedItems.Count > 0 && uniItem != this.UniverseModel.SelectedUniverseItem
                                                                       select uniItem;

                // Deselect selected universe items.
                this.DeselectAllUniverseSelectedItems(selectedUniItems);

                // Reached only when the selected universe item can handle the clicked node; before
                // this, selections in all other view models were cleared.
                IUniverseItem clickedItem = clickedUniverseItem as IUniverseItem;
                if (isDoubleClick)
                {
                    this.UniverseModel.SelectedUniverseItem.OnDoubleClicked(clickedUniverseItem as IUniverseItem);
                }
                else
                {
                    if (this.UniverseModel.SelectedUniverseItem.SelectedItems != null)
                    {
                        // A single click adds the node to the selected item's SelectedItems before
                        // OnSingleClicked runs; a double click does not add it.
                        this.UniverseModel.SelectedUniverseItem.SelectedItems.Add(clickedItem);
                    }

                    this.UniverseModel.SelectedUniverseItem.OnSingleClicked(clickedItem);
                }
            }

            this.IsActive = true;
            this.IsSelected = true;
            // Ends the progress started at the top, also when the click was ignored.
            this.HideLoadingProgressBar();
        }

        private void PreparePinableItems(IEnumerable<IUniverseItemViewModel> universeItems)
        {
            foreach (var item in universeItems)
            {
                // Each wrapper starts with the default IsPinned value and points to its item view
                // model.
                this.universeModel.PinAbleItems.Add(new UniverseItemToBePinned() { UniverseItem = item });
            }
        }

        private void RemoveToolBarView()
        {
            IRegion toolBarRegion = this.regionManager.Regions["UniverseToolbarRegion"];

            if (toolBarRegion != null)
            {
                // The views are copied with ToList first because removing from the region while
                // enumerating Views would change the collection being looped over.
                foreach (var toolBarItem in toolBarRegion.Views.ToList())
                {
                    if (toolBarItem != null)
                    {
                        toolBarRegion.Remove(toolBarItem);
                    }
                }
            }
        }

        private void Search()
        {
            // Searches the selected item with the current text; nothing happens when no item is
            // selected.
            this.universeModel?.SelectedUniverseItem?.Search(this.SearchText);
        }

        /// <summary>
        /// Runs the full view command: it empties the scoped list, unpins every entry and disables
        /// the command again.
        /// </summary>
        private void SetFulledViewMode()
        {
            this.IsFullViewMode = true;

            if (this.universeModel.ScopedUniverseItems != null)
            {
                this.UniverseModel.ScopedUniverseItems.Clear();
                this.ClearPins();
                this.setFullViewMode.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Works as a toggle. With A and B pinned the scoped list is {A, B}; unpinning A leaves {B}
        /// in scoped view, and unpinning B empties it and returns to full view.
        /// </summary>
        private void SetScopedViewMode(UniverseItemToBePinned commandParam)
        {
            if (this.universeModel.ScopedUniverseItems != null && commandParam != null)
            {
                if (this.IsFullViewMode)
                {
                    this.IsFullViewMode = false;
                }

                if (commandParam.IsPinned)
                {
                    // Adds the item without checking whether it is already in the scoped list.
                    this.UniverseModel.ScopedUniverseItems.Add(commandParam.UniverseItem);
                }
                else
                {
                    if (this.UniverseModel.ScopedUniverseItems.Contains(commandParam.UniverseItem))
                    {
                        this.UniverseModel.ScopedUniverseItems.Remove(commandParam.UniverseItem);
                        // Full view comes back only when the last scoped item is unpinned.
                        this.IsFullViewMode = this.universeModel.ScopedUniverseItems.Count() == 0;
                    }
                }

                // Refreshes the full view command after each change because IsFullViewMode does
                // not do so.
                this.setFullViewMode.RaiseCanExecuteChanged();
            }
        }

        private void ShowLoadingProgressBar()
        {
            // Shows the cached localized loading message through the progress service, if one was
            // resolved.
            this.progressService?.StartProgress(this.LoadingText, true);
        }
    }
}
