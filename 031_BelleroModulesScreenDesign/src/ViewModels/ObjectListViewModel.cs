/*
 * Drives a tool pane that shows the active screen's object tree under one root item, with text
 * filtering, expand-all and collapse-all, and a descendant count on each node.
 * UpdateSelectedScreen rebuilds the root from the active screen canvas and its screen model. It
 * then reapplies any search text and schedules a count refresh. Filtering sets a predicate on the
 * default collection view of each level's list, recursing into children and expanding nodes that
 * hold matches. Counts are also refreshed when an object-modified event reports additions or
 * deletions on the shown screen, and both counting and expand/collapse go through delayed invokers
 * at context-idle priority.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels;

public sealed class ObjectListViewModel : GlobalToolViewModelBase
{
    /// <summary>
    /// Expand/collapse and counting each have their own invoker, built with the same delay value
    /// and priority.
    /// </summary>
    private readonly DelayedMethodInvoker _expandCollapseInvoker = new(600, DispatcherPriority.ContextIdle);
    private readonly DelayedMethodInvoker _countInvoker = new(600, DispatcherPriority.ContextIdle);

    private string _searchText;
    /// <summary>
    /// Keeps the last queued count refresh so a still-pending one can be aborted before another is
    /// queued.
    /// </summary>
    private DispatcherOperation _updateCountOperation;
    private ObjectListViewRootItem _rootItem;
    private IList _items;
    private bool _doesSearchHaveResults;

    public ObjectListViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
    {
        // Starts true, the same value ClearSearch restores, so an unsearched list counts as having
        // results.
        DoesSearchHaveResults = true;
        ExpandAllCommand = new DelegateCommand(ExpandAll, _ => true);
        ClearSearchCommand = new DelegateCommand(ClearSearch, _ => true);
        CollapseAllCommand = new DelegateCommand(CollapseAll, _ => true);
        UiServiceProvider.GetDomainService<IEventManager>().Subscribe<ObjectModifiedEventArgs>(OnObjectModified);
    }

    #region GlobalToolViewModelBase
    public override string Id => ToolViewType.ToString();

    public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TAB_OBJECTLIST_TITLE");

    public override GlobalView ToolViewType => GlobalView.ObjectListView;
    #endregion GlobalToolViewModelBase

    public ObjectListViewRootItem RootItem
    {
        get => _rootItem;

        private set
        {
            _rootItem = value;
            // The tree binds to a one-element list holding the root, or to null when no screen is
            // active.
            Items = value == null ? null : new[] { value };
        }
    }

    public IList Items
    {
        get => _items;

        private set => SetProperty(ref _items, value);
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        //Set default Pane Docking when it's opened up
        PreferredLocation = ToolPaneLocation.Right;
    }

    public DelegateCommand ExpandAllCommand { get; }

    public DelegateCommand CollapseAllCommand { get; }

    public DelegateCommand ClearSearchCommand { get; }

    public void UpdateSelectedScreen()
    {
        // Runs against the Items that are about to be replaced, resetting their view filters
        // before the new root is built.
        ClearSearch();

        // Top level corresponds to a screen canvas
        var screenCanvas = ScreenDesignContext.Instance.GetActiveScreenCanvas();
        // Second level corresponds to a screen model
        var screenModel = (screenCanvas?.DataContext as ScreenViewModel)?.ScreenModel;

        RootItem = screenCanvas != null && screenModel != null
            ? new ObjectListViewRootItem(screenModel, screenCanvas)
            : null;

        // ClearSearch resets filters but not SearchText, so a search still in the box is reapplied
        // to the new tree.
        if (!string.IsNullOrEmpty(SearchText))
        {
            Search(SearchText);
        }

        if (RootItem != null)
        {
            UpdateCountDelayed();
        }
    }

    public bool DoesSearchHaveResults
    {
        get => _doesSearchHaveResults;
        set => SetProperty(ref _doesSearchHaveResults, value);
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            // SetProperty returns false for an unchanged value, so setting the same text again
            // neither clears nor re-filters.
            if (!SetProperty(ref _searchText, value))
            {
                return;
            }

            if (string.IsNullOrEmpty(value))
            {
                ClearSearch();
            }
            else
            {
                Search(value);
            }
        }
    }

    /// <summary>
    /// Command handler; setting null goes through the SearchText setter, which calls ClearSearch
    /// and raises the change notification.
    /// </summary>
    internal void ClearSearch(object context) => SearchText = null;

    internal void Search(string searchText) => DoesSearchHaveResults = SearchCore(Items, searchText);

    private void ClearSearch()
    {
        ClearSearchCore(Items);
        DoesSearchHaveResults = true;
    }

    /// <summary>
    /// Returns whether any item at this level passes the filter. For example, with root "Screen1"
    /// &gt; container "Panel" &gt; "Button1" and the search "button", Button1 matches as a leaf,
    /// Panel is expanded and kept for its matching child, and the root is kept the same way.
    /// </summary>
    private static bool SearchCore(IList items, string searchText)
    {
        if (items == null)
        {
            return false;
        }

        var collectionView = CollectionViewSource.GetDefaultView(items);
        collectionView.Filter = currentItem =>
        {
            var (name, children) = GetNameAndChildren(currentItem);

            var isCurrentMatching = IsMatchingSearchText(name, searchText);

            // Leaves are kept or hidden by their own name alone.
            if (children == null || children.Count == 0)
            {
                return isCurrentMatching;
            }

            var hasMatchingChildren = SearchCore(children, searchText);
            if (hasMatchingChildren)
            {
                ExpandOrCollapse(currentItem as DependencyObject, isExpanded: true);
            }

            // A matching node with no matching descendants shows all its children unfiltered, so
            // searching "panel" keeps Panel with its full contents.
            if (isCurrentMatching && !hasMatchingChildren)
            {
                ClearSearchCore(children);
                return true;
            }

            return hasMatchingChildren;
        };

        // The view is checked after the filter is set, so an empty view means nothing at this
        // level or below matched.
        return !collectionView.IsEmpty;
    }

    private static (string Name, IList Children) GetNameAndChildren(object currentItem)
    {
        // Arms are tested in order, so the container case comes before GraphicVisualBase to pick
        // up its children; unknown items get no name and no children.
        return currentItem switch
        {
            ObjectListViewRootItem item => (item.Model.Name, item.Children),
            ContainerGraphicVisual containerGraphicVisual => (containerGraphicVisual.Model.Name, containerGraphicVisual.Children),
            GraphicVisualBase graphicVisualBase => (graphicVisualBase.Model.Name, null),
            _ => (null, null)
        };
    }

    private static void ClearSearchCore(IList items)
    {
        if (items == null)
        {
            return;
        }

        // Accepts every item and, as each one is evaluated, resets its children's filters, so the
        // whole subtree is restored.
        CollectionViewSource.GetDefaultView(items).Filter = currentItem =>
        {
            var (_, children) = GetNameAndChildren(currentItem);
            if (children != null)
            {
                ClearSearchCore(children);
            }
            return true;
        };
    }

    private static bool IsMatchingSearchText(string text, string searchText) => text.ContainsIgnoreCase(searchText);

    private void ExpandAll(object context) => ExpandOrCollapse(true);

    private void CollapseAll(object context) => ExpandOrCollapse(false);

    private void ExpandOrCollapse(bool isExpanded)
    {
        // RootItem is read when the delayed action runs, so it acts on whatever root is current at
        // that moment.
        _expandCollapseInvoker.InvokeDelayed(() =>
        {
            var rootItem = RootItem;
            if (rootItem == null)
            {
                return;
            }

            ObjectListViewRootItem.SetIsExpanded(rootItem, isExpanded);
            // Walks every descendant reached through IContainerElement children and sets the same
            // expanded state on each.
            rootItem.Children
                .EnumerateSelfAndDescendants(element => (element as IContainerElement)?.Children)
                .OfType<DependencyObject>()
                .DoForAll(element => ExpandOrCollapse(element, isExpanded));
        });
    }

    private static void ExpandOrCollapse(DependencyObject dependencyObject, bool isExpanded)
    {
        ObjectListViewRootItem.SetIsExpanded(dependencyObject, isExpanded);
    }

    private void OnObjectModified(ObjectModifiedEventArgs e)
    {
        // Proceed only for changes on the current screen in ScreenModel and for modification of the screen
        if (e == null || RootItem?.Model?.UniqueId != e.ScreenUniqueId || !e.ObjectTypes.Contains(ObjectType.Screen))
        {
            return;
        }

        // Add or delete
        if (e.ChangeInfo.GetChanges(ChangeType.Added)?.Count > 0 || e.ChangeInfo.GetChanges(ChangeType.Deleted)?.Count > 0)
        {
            UpdateCountDelayed();
        }
    }

    private void UpdateCountDelayed()
    {
        // Aborting a pending operation keeps at most one count refresh queued on the dispatcher.
        if (_updateCountOperation?.Status == DispatcherOperationStatus.Pending)
        {
            _updateCountOperation.Abort();
        }

        // The queued dispatcher operation hands the work to the delayed invoker, which then
        // recounts the current Items.
        _updateCountOperation = Application.Current.Dispatcher.InvokeAsync(() => _countInvoker.InvokeDelayed(() => UpdateChildrenCountForAll(Items)));
    }

    private static void UpdateChildrenCountForAll(IEnumerable items)
    {
        if (items == null)
        {
            return;
        }

        foreach (var item in items.OfType<DependencyObject>())
        {
            UpdateChildrenCount(item);
        }
    }

    private static int UpdateChildrenCount(DependencyObject item)
    {
        // Only the root and container elements have children; every other item gets a count of
        // zero.
        ElementCollection children = item switch
        {
            ObjectListViewRootItem rootItem => rootItem.Children,
            IContainerElement containerElement => containerElement.Children,
            _ => null,
        };

        // The count covers all descendants, not just direct children. For example, a root with two
        // children, one a container holding three items, gets 2 + 3 = 5, and that container gets
        // 3.
        var count = 0;
        if (children?.Count > 0)
        {
            count += children.Count;
            count += children.OfType<DependencyObject>().Sum(UpdateChildrenCount);
        }

        // Set on every visited node, including leaves, so counts left over from before a deletion
        // are overwritten.
        ObjectListViewRootItem.SetChildrenCount(item, count);

        return count;
    }
}
