/*
 * Keeps one preview tab per AvalonDock document pane: it is styled differently, kept after the
 * other tabs and given a left margin that pushes it to the right edge of the tab header panel. As
 * the pane is resized, other tabs are hidden or shown again to leave room for it, and clicking it
 * makes it permanent and moves it to the front. Each space computation assumes a fixed width per
 * tab rather than measuring tabs. Most helpers work on the shared fields _tabItemsHolder (the
 * current pane's header panel) and _documentPaneControl, which the loaded, size-changed, drop-down
 * and active-content handlers keep repointing. The required order is: OnAttached subscribes,
 * DockingManager Loaded hooks the LayoutInitializer insert events, inserting a preview document
 * frees space, and the document view's Loaded event sets up its tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Bellero.Main.Events;
using Bellero.Main.PreviewTabHelpers;
using Bellero.Main.Properties;
using Bellero.Main.Templates;
using Bellero.ThemesShared;
using Caliburn.Micro;
using Microsoft.Xaml.Behaviors;
using Color = System.Windows.Media.Color;

namespace Bellero.Main.ViewModels
{
    /// <summary>
    /// Microsoft.Xaml.Behaviors behavior attached to a DockingManager. The DockViewModel it serves
    /// is set through a dependency property, and per-tab preview state lives in the
    /// PreviewTabAssistedInfo attached property of each TabItem.
    /// </summary>
    public class PreviewTabBehavior : Behavior<DockingManager>
    {
        #region Fields

        /// <summary>
        /// The change callback writes this behavior back into ViewModel.PreviewTabBehavior, so the
        /// view model can call GetPreviewViewInfo, MakePermanent and GetAllPreviewViewInfo.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            name: "ViewModel",
            propertyType: typeof(DockViewModel),
            ownerType: typeof(PreviewTabBehavior),
            typeMetadata: new PropertyMetadata(ViewModelChangedCallback)
        );

        /// <summary>
        /// Horizontal pixel distance that a rightward drag must strictly exceed. A move from X=10
        /// to X=12 qualifies (2 &gt; 1); a move to X=11 does not.
        /// </summary>
        private static readonly double TabItemMouseRightDragTolerance = 1;                

        /// <summary>
        /// Width assumed for every tab in all space arithmetic. Together with
        /// PermanentTabItemMargin.Left it forms GetTabItemWidth, which is 200 with the zero margin
        /// below.
        /// </summary>
        private readonly double TabItemWidth = 200;

        /// <summary>
        /// Margin given back to a tab when it becomes permanent. Its Left part is added to every
        /// tab width and its Top part is reused for the preview margin.
        /// </summary>
        private readonly Thickness PermanentTabItemMargin;

        /// <summary>
        /// Pane whose layout model MoveTabItem reorders. It is reassigned by the load,
        /// size-changed, drop-down and active-content handlers.
        /// </summary>
        private LayoutDocumentPaneControl _documentPaneControl;

        /// <summary>
        /// Overflow drop-down buttons found in the pane templates. The list is only ever appended
        /// to, so the same button can appear more than once and failed lookups add nulls. The
        /// registration code skips nulls and unsubscribes before subscribing, so repeated entries
        /// do not stack handlers.
        /// </summary>
        private readonly List<DropDownButton> _dropDownButtons;

        /// <summary>
        /// Header panel of the current pane. Its Children are the TabItems that every tab helper
        /// scans, and most lookups check it for null first.
        /// </summary>
        private DocumentPaneTabPanel _tabItemsHolder;

        /// <summary>
        /// Mouse position relative to the tab, recorded on left button down and compared on each
        /// mouse move.
        /// </summary>
        private Point _tabMouseDownPoint;

        /// <summary>
        /// Pane holding the DockingManager's active content. After each load or activation it is
        /// copied into _documentPaneControl.
        /// </summary>
        private LayoutDocumentPaneControl _activeDocumentPaneControl;

        /// <summary>
        /// Header panel of the active pane. It is copied into _tabItemsHolder after each load or
        /// activation, so it decides which panel later calls work on.
        /// </summary>
        private DocumentPaneTabPanel _activeDocumentPaneTabPanel;

        /// <summary>
        /// Header panels of every pane in the group of the last loaded document. They are rebuilt
        /// on each load and used for size-change registration, drop-down lookup and
        /// GetAllPreviewViewInfo.
        /// </summary>
        private readonly ObservableCollection<DocumentPaneTabPanel> _documentPaneTabPanels;

        #endregion

        #region Constructor

        public PreviewTabBehavior()
        {
            _documentPaneTabPanels = new ObservableCollection<DocumentPaneTabPanel>();

            _dropDownButtons = new List<DropDownButton>();

            // A zero margin makes GetTabItemWidth equal TabItemWidth and gives the preview margin
            // a top of 0.
            PermanentTabItemMargin = new Thickness(0, 0, 0, 0);
        }

        #endregion

        #region Properties

        /// <summary>
        /// OnAttached and OnDetaching subscribe through this property, so it has to be set before
        /// the behavior is attached; OnAttached dereferences it directly.
        /// </summary>
        public DockViewModel ViewModel
        {
            get { return (DockViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Handles the Change Making Operation Required for Preview Tab while RemoveView event
        /// </summary>
        /// <param name="previewViewInfo">DocumentViewInfo for which previewTab needs to be removed</param>
        public void BeforeRemoveView(DocumentViewInfo previewViewInfo)
        {
            // Only FrameworkElement views raise Loaded and can be matched to a tab; any other view
            // makes this a no-op.
            var viewElement = previewViewInfo?.View as FrameworkElement;
            if (viewElement == null)
                return;

            // Unhooking Loaded keeps OnDocumentViewLoaded from setting the tab up again if the
            // removed view is loaded once more.
            viewElement.Loaded -= OnDocumentViewLoaded;

            // Remove common events of tab
            DeregisterTabItemEvents(GetMatchingTabItem(viewElement));
        }


        /// <summary>
        /// Drops the references to panes and header panels so the next document load finds them
        /// again. Event subscriptions and _dropDownButtons are left as they are.
        /// </summary>
        public void Clear()
        {
            _documentPaneControl = null;

            _tabItemsHolder = null;

            _activeDocumentPaneControl = null;
            _activeDocumentPaneTabPanel = null;

            _documentPaneTabPanels.Clear();
        }
        /// <summary>
        /// Returns DocumentViewInfo associated with Active TabItem which is preview tab
        /// </summary>
        public DocumentViewInfo GetPreviewViewInfo()
        {
            // Searches only the current _tabItemsHolder. The result is null when no holder is
            // known or no tab there is flagged as preview.
            var previewTabItem = GetPreviewTabItem();
            if (previewTabItem != null)
                return GetViewInfoFromTabItem(previewTabItem);
            else
                return null;
        }

        #endregion

        #region Protected Methods

        protected override void OnAttached()
        {

            // Unsubscribing before subscribing keeps the handler count at one if the behavior is
            // attached again; the same holds for ActivationProcessed below.
            AssociatedObject.Loaded -= OnDockManagerLoaded;
            AssociatedObject.Loaded += OnDockManagerLoaded;

            ViewModel.ActivationProcessed -= OnActivationProcessed;
            ViewModel.ActivationProcessed += OnActivationProcessed;

            // This handler is added without removing it first.
            ViewModel.DocumentRemoved += ViewModel_documentRemoved;

            // ActiveContentChanged is hooked at once. The LayoutInitializer insert events wait
            // until the DockingManager has loaded.
            RegisterDockManagerActiveContentChangedEvent();

            base.OnAttached();
        }


        /// <summary>
        /// Removes only the view model handlers. The DockingManager's Loaded and
        /// ActiveContentChanged handlers stay subscribed.
        /// </summary>
        protected override void OnDetaching()
        {
            ViewModel.ActivationProcessed -= OnActivationProcessed;
            ViewModel.DocumentRemoved -= ViewModel_documentRemoved;

            base.OnDetaching();
        }
        #endregion

        #region Private methods (static)

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns null at the root. The test is
        /// an exact GetType() match, so a subclass of T is passed over and the walk goes on above
        /// it.
        /// </summary>
        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            var parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
                return null;

            //check if the parent matches the type we're looking for
            if (parentObject.GetType() == typeof(T))
                return parentObject as T;
            else
                return FindParent<T>(parentObject);

        }

        /// <summary>
        /// Runs on every change of the ViewModel property. When the new value is null nothing is
        /// written, and the previous view model keeps its reference to this behavior.
        /// </summary>
        private static void ViewModelChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var previewTabBehavior = dependencyObject as PreviewTabBehavior;
            if (previewTabBehavior?.ViewModel != null)
                previewTabBehavior.ViewModel.PreviewTabBehavior = previewTabBehavior;
        }

        #endregion

        #region Private methods

        #region Common methods of Preview Tab and Permanent Tab

        /// <summary>
        /// Remove common events of preview tab and permanent tab
        /// </summary>
        private void DeregisterTabItemEvents(TabItem currentTabItem)
        {
            // Removes all four tab handlers; a null tab makes this a no-op. Removing a handler
            // that was never added does nothing in .NET events, so this is safe on preview and
            // permanent tabs alike.
            if (currentTabItem != null)
            {
                currentTabItem.MouseUp -= OnPreviewTabItemMouseUp;
                currentTabItem.PreviewMouseLeftButtonDown -= OnTabItemPreviewMouseLeftButtonDown;
                currentTabItem.PreviewMouseMove -= OnTabItemPreviewMouseMove;
                currentTabItem.IsVisibleChanged -= TabItem_IsVisibleChanged;
            }
        }

        /// <summary>
        /// Returns All the visible tab items
        /// </summary>
        private IEnumerable<TabItem> GetAllVisibleTabItems()
        {
            // Leaves out only Collapsed tabs, so Hidden tabs are still counted and their space
            // still enters the margin arithmetic. Children that are not TabItems are skipped.
            var tabItems = new List<TabItem>();

            for (int index = 0; index <= this._tabItemsHolder.Children.Count - 1; index++)
            {
                var tabItem = this._tabItemsHolder.Children[index] as TabItem;

                if (tabItem != null && tabItem.Visibility != Visibility.Collapsed)
                    tabItems.Add(tabItem);
            }

            return tabItems;
        }

        /// <summary>
        /// Used when no preview tab exists. It collects tabs that are not Visible and still fit
        /// within the area once the widths of all earlier children are taken off, so that
        /// ShowTabItems can reveal them.
        /// </summary>
        private IList<TabItem> GetAllVisibleTabItemsWhenPreviewTabNotExist(double availableDisplayAreaForTabs)
        {
            var allVisibleTabItems = new List<TabItem>();
            var remainingDisplayArea = availableDisplayAreaForTabs;
            for (int index = 0; index <= this._tabItemsHolder.Children.Count - 1; index++)
            {
                var tabItem = this._tabItemsHolder.Children[index] as TabItem;

                // The width is the same constant for every child, whatever its content.
                double tabItemWidth = GetTabItemWidth();
                remainingDisplayArea -= tabItemWidth;

                // Every tab takes its width off the remaining area once; a tab that is not Visible
                // is counted when the area does not run out with its own width taken off.
                // Example: with 1000 available and 200 per tab, five hidden tabs all fit, the
                // fifth leaving 0.
                if (tabItem?.Visibility != Visibility.Visible && remainingDisplayArea >= 0)
                {
                    allVisibleTabItems.Add(tabItem);
                }
            }

            return allVisibleTabItems;
        }

        /// <summary>
        /// Returns calculated Margin
        /// </summary>
        private Thickness GetCalculatedMargin(double availableDisplayAreaForTabs, IEnumerable<TabItem> tabItemsToConsiderForMargin)
        {
            // Takes the assumed width of each listed tab off the area. The result is floored and
            // clamped at 0 and becomes the left margin. With 1000 available and 3 tabs listed
            // (preview included), the margin is 1000 - 600 = 400, so the tabs plus the margin fill
            // the width. With 6 tabs it would be -200, clamped to 0.
            var currentAvailableDisplayAreaForTabs = availableDisplayAreaForTabs;
            foreach (var tabItem in tabItemsToConsiderForMargin)
            {
                currentAvailableDisplayAreaForTabs -= GetTabItemWidth();
            }

            // Handle Negative Margin
            if (currentAvailableDisplayAreaForTabs < 0)
                currentAvailableDisplayAreaForTabs = 0;

            // Math.Floor gives whole pixels. Only the left side carries the computed space.
            return new Thickness(Math.Floor(currentAvailableDisplayAreaForTabs), PermanentTabItemMargin.Top, 0, 0);
        }

        /// <summary>
        /// Returns 0 when there is no holder or it has no children, and -1 from IndexOf when the
        /// tab is not in the panel. A missing holder therefore looks the same as the first
        /// position.
        /// </summary>
        private int GetIndexOfTabItem(TabItem currentTabItem)
        {
            if (_tabItemsHolder != null && _tabItemsHolder.Children.Count > 0)
                return _tabItemsHolder.Children.IndexOf(currentTabItem);

            return 0;
        }

        /// <summary>
        /// Finds the first tab whose LayoutDocument content is a DocumentViewInfo with this exact
        /// View instance (reference equality). Returns null when the holder or the view is null, or
        /// nothing matches.
        /// </summary>
        private TabItem GetMatchingTabItem(FrameworkElement viewToMatchWithinTabItem)
        {
            if (_tabItemsHolder != null && viewToMatchWithinTabItem != null)
                foreach (var child in _tabItemsHolder.Children)
                {
                    var tabItem = child as TabItem;
                    if (IsMatchingTabItem(tabItem, viewToMatchWithinTabItem))
                        return tabItem;
                }

            return null;
        }

        /// <summary>
        /// return currently active PreviewTabItem
        /// </summary>
        private TabItem GetPreviewTabItem()
        {
            // Returns the first tab in the current holder whose attached info has IsPreviewTab
            // set. A panel is expected to hold at most one such tab.
            if (_tabItemsHolder != null)
                foreach (var child in _tabItemsHolder.Children)
                {
                    var tabItem = child as TabItem;
                    if (tabItem != null && IsTabItemPreviewTab(tabItem))
                    {
                        return tabItem;
                    }
                }

            return null;
        }

        /// <summary>
        /// Returns With MetaData about PreviewTab Associated with tabItem, Return null if Tab Item is not preview tab
        /// </summary>
        private PreviewTabAssistedInfo GetTabItemAssistedInfo(TabItem tabItem)
        {
            // Returns the attached info whether IsPreviewTab is true or false. Null comes back
            // only for a null tab or a tab with no info attached, so callers read IsPreviewTab
            // themselves.
            return tabItem?.GetValue(PreviewTabAttachedProperties.PreviewTabInfoProperty) as PreviewTabAssistedInfo;
        }

        /// <summary>
        /// First reserves one tab width for the preview, then scans the tabs before it from left to
        /// right. Each tab takes its width off the remaining space, even when Collapsed, and every
        /// non-Collapsed tab that no longer fits is listed. Example: 700 available with the preview
        /// at index 4 leaves 500; tabs 0 and 1 fit (300, then 100 left), and tabs 2 and 3 are
        /// listed.
        /// </summary>
        private IList<TabItem> GetTabItemsToHide(double availableDisplayAreaForTabs, TabItem previewTabItem)
        {
            // Previe Tab reserved its required space..so adjust space by decreasing tab item width
            availableDisplayAreaForTabs -= GetTabItemWidth();
            var previewTabIndex = this._tabItemsHolder.Children.IndexOf(previewTabItem);
            var tabItemsToHide = new List<TabItem>();
            for (int index = 0; index <= previewTabIndex - 1; index++)
            {
                var tabItem = this._tabItemsHolder.Children[index] as TabItem;
                if (tabItem != null)
                {
                    var tabItemWidth = GetTabItemWidth();
                    if (tabItem.Visibility != Visibility.Collapsed && tabItemWidth > availableDisplayAreaForTabs)
                        tabItemsToHide.Add(tabItem);

                    availableDisplayAreaForTabs -= tabItemWidth;
                }
            }

            return tabItemsToHide;
        }
        /// <summary>
        /// Reserves the preview's width, then walks the tabs before it. Only Collapsed tabs that
        /// fit are collected, and the walk stops at the first tab that does not fit. Example: 700
        /// becomes 500; a Visible tab 0 fits (300 left), a Collapsed tab 1 fits and is listed (100
        /// left), and tab 2 stops the walk. Hidden tabs are never returned.
        /// </summary>
        private IList<TabItem> GetTabItemsToShow(double availableDisplayAreaForTabs, TabItem previewTabItem)
        {
            var tabItemsToShow = new List<TabItem>();

            var previewTabIndex = this._tabItemsHolder.Children.IndexOf(previewTabItem);

            // Previe Tab reserved its required space..so adjust space by decreasing tab item width
            availableDisplayAreaForTabs -= GetTabItemWidth();

            for (int index = 0; index < previewTabIndex; index++)
            {
                var tabItem = this._tabItemsHolder.Children[index] as TabItem;
                if (tabItem != null)
                {
                    var tabItemWidth = GetTabItemWidth();

                    // Can not have more tabs to show..
                    if (tabItemWidth > availableDisplayAreaForTabs)
                        return tabItemsToShow;

                    if (tabItem.Visibility == Visibility.Collapsed)
                        tabItemsToShow.Add(tabItem);

                    availableDisplayAreaForTabs -= tabItemWidth;
                }
            }

            return tabItemsToShow;
        }

        /// <summary>
        /// Assumed width of one tab: 200 + 0 = 200.
        /// </summary>
        private double GetTabItemWidth()
        {
            return TabItemWidth + PermanentTabItemMargin.Left;
        }

        /// <summary>
        /// Returns null when there is no preview tab. Null makes SetPreviewTabMargin and
        /// IsPreviewTabOverlap do nothing.
        /// </summary>
        private IEnumerable<TabItem> GetTabsToConsiderForPreviewTabMargin()
        {
            var previewTabItem = GetPreviewTabItem();
            return previewTabItem != null ? GetAllVisibleTabItems() : null;
        }

        /// <summary>
        /// Multiplies the count by the fixed width; for example 4 tabs give 800.
        /// </summary>
        private double GetTotalTabItemsSize(IEnumerable<TabItem> tabItems)
        {
            double totalWidth = 0;
            foreach (var tabItem in tabItems)
            {
                totalWidth += GetTabItemWidth();
            }
            return totalWidth;
        }

        /// <summary>
        /// Unwraps TabItem.Content as a LayoutDocument, then its Content as a DocumentViewInfo. Any
        /// other shape gives null.
        /// </summary>
        private DocumentViewInfo GetViewInfoFromTabItem(TabItem tabItem)
        {
            var layoutDocument = tabItem?.Content as LayoutDocument;
            var viewInfo = layoutDocument?.Content as DocumentViewInfo;

            return viewInfo;
        }

        /// <summary>
        /// Returns No of currently visible Tab Items
        /// </summary>
        private int GetVisibleItemsCount()
        {
            // Counts only tabs that are exactly Visible; Hidden and Collapsed tabs are left out,
            // unlike GetAllVisibleTabItems. Each child is cast to TabItem by the foreach.
            var visibleItemsCount = 0;

            foreach (TabItem item in _tabItemsHolder.Children)
            {
                if (item.Visibility == Visibility.Visible)
                    visibleItemsCount += 1;
            }

            return visibleItemsCount;
        }

        /// <summary>
        /// Handle Adjustments during Preview Tab Item used slots are chagned
        /// </summary>
        private bool HandleDockHeaderPanelSizeChanged(double oldWidth, double newWidth)
        {
            // On a shrink, tabs are hidden only when the preview tab is the active item and the
            // tabs overflow. Otherwise the preview is moved to the end and fitting tabs are shown
            // again. A height-only change has equal widths and takes the growing branch. The
            // result is true only when tabs were hidden or shown, because the margin has then
            // already been set.
            var previewTabItem = GetPreviewTabItem();

            // isTabMarginChanged this flag is used to, if margin amount is changed we do not have to
            // calculate margin second time as we already calculated during Tab show/hide
            var isTabMarginChanged = false;

            if (_tabItemsHolder != null)
            {
                if (newWidth < oldWidth)
                {
                    if (IsPreviewTabActiveContent(previewTabItem) && IsPreviewTabOverlap())
                        isTabMarginChanged = HandlePreviewTabOverlap(_tabItemsHolder.ActualWidth);
                }
                else
                {
                    HandlePreviewTabItemIndexChanged();

                    // Handle visibility of non visible tabs when we get margin space
                    isTabMarginChanged = HandleTabShowingInNewAvailableArea(_tabItemsHolder.ActualWidth);
                }
            }

            return isTabMarginChanged;
        }


        /// <summary>
        /// Handle PreviewTabItem index changes only for shrink and order issue
        /// </summary>
        private void HandlePreviewTabItemIndexChanged()
        {
            // Does anything only when the preview tab is visible, sits at index 0, and is the
            // active item or selected. Example: with 4 tabs, MoveChild(0, 3) puts it last.
            var currentPreviewTabItem = GetPreviewTabItem();

            // Preview Tab is not active ..so no need to do any index change
            if (currentPreviewTabItem?.IsVisible != true)
                return;

            int index = GetIndexOfTabItem(currentPreviewTabItem);
            if (index == 0)
            {
                if (IsPreviewTabActiveContent(currentPreviewTabItem) || currentPreviewTabItem.IsSelected)
                {
                    // Header panel indexes are used directly as indexes into the pane's layout
                    // model children.
                    MoveTabItem(index, _tabItemsHolder.Children.Count - 1);
                }
            }
        }

        /// <summary>
        /// handle preview tab, if sufficient width is not available for accommodating all tabs then
        /// hide some tabs, so that preview tab gets some space for Display
        /// </summary>
        private bool HandlePreviewTabOverlap(double availableDisplayAreaForTabs)
        {
            // After hiding tabs, the margin is computed again over the non-Collapsed tabs, so the
            // Hidden ones still take up their share of the width. Returns true only when at least
            // one tab was hidden.
            var previewTabItem = GetPreviewTabItem();
            bool isTabItemHideSuccessful = false;

            if (previewTabItem != null)
            {
                // Hide tab items handles evenness also within available space
                var tabItemsToHide = GetTabItemsToHide(availableDisplayAreaForTabs, previewTabItem);

                if (tabItemsToHide != null && tabItemsToHide.Count > 0)
                {
                    HideTabItems(tabItemsToHide);

                    SetPreviewTabMargin(availableDisplayAreaForTabs, GetTabsToConsiderForPreviewTabMargin());
                    isTabItemHideSuccessful = true;
                }
            }
            return isTabItemHideSuccessful;
        }

        /// <summary>
        /// Runs before a preview document is inserted, so room exists once its tab appears.
        /// </summary>
        private void HandleSpaceAvailabilityForNewPreviewTabItem()
        {
            if (!IsSpaceAvailableForNewPreviewTabItem())
                MakeSpaceAvailableForNewPreviewTabItem();
        }

        /// <summary>
        /// Handle if the tab item is inactive and is preview tab
        /// to exclude it from Index, which helps for margin calculation
        /// </summary>
        private void HandleTabItemIndexChangedOnLoad(TabItem currentTabItem)
        {
            if (currentTabItem != null)
            {
                // Info is normally present here, because OnDocumentViewLoaded calls
                // SetUpTabItemAssistedInfo first; without it nothing is done.
                var tabItemAssistedInfo = GetTabItemAssistedInfo(currentTabItem);
                var tabItemIndex = GetIndexOfTabItem(currentTabItem);

                if (tabItemAssistedInfo != null)
                {
                    // move a permanent tab to the first position once after it has been added
                    if (!tabItemAssistedInfo.IsIndexIssueAfterAddDocumentHandled)
                    {
                        if (!tabItemAssistedInfo.IsPreviewTab)
                        {
                            if (tabItemIndex > 0)
                                MoveTabItem(tabItemIndex, 0);
                        }
                    }

                    // Once set, the flag blocks further moves, so a permanent tab is moved to the
                    // front at most once. Preview tabs are flagged too but never moved here.
                    if (!tabItemAssistedInfo.IsIndexIssueAfterAddDocumentHandled)
                        tabItemAssistedInfo.IsIndexIssueAfterAddDocumentHandled = true;
                }
            }
        }

        /// <summary>
        /// Handles visibility problem during Document View Loading
        /// </summary>
        private void HandleTabItemVisibilityOnLoad(TabItem loadedTabItem)
        {
            // Only a Collapsed tab is made Visible; a Hidden tab keeps its state.
            if (loadedTabItem != null && loadedTabItem.Visibility == Visibility.Collapsed)
                loadedTabItem.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// With no preview tab, fitting tabs are shown and false is returned, which lets the caller
        /// run its own margin step. With a preview tab, the margin is set here and true is returned
        /// when anything was shown.
        /// </summary>
        private bool HandleTabShowingInNewAvailableArea(double availableDisplayAreaForTabs)
        {
            IList<TabItem> tabItemsToShow;

            var previewTabItem = GetPreviewTabItem();
            bool isTabItemShowSuccessful = false;

            if (previewTabItem == null)
            {
                tabItemsToShow = GetAllVisibleTabItemsWhenPreviewTabNotExist(availableDisplayAreaForTabs);
                if (tabItemsToShow != null && tabItemsToShow.Count > 0)
                    ShowTabItems(tabItemsToShow);
            }
            else
            {
                tabItemsToShow = GetTabItemsToShow(availableDisplayAreaForTabs, previewTabItem);

                if (tabItemsToShow != null && tabItemsToShow.Count > 0)
                {
                    ShowTabItems(tabItemsToShow);

                    SetPreviewTabMargin(availableDisplayAreaForTabs, GetTabsToConsiderForPreviewTabMargin());
                    isTabItemShowSuccessful = true;
                }
            }

            return isTabItemShowSuccessful;
        }


        /// <summary>
        /// Collapsed tabs stay Collapsed. Others become Hidden, which in WPF keeps their layout
        /// space but draws nothing.
        /// </summary>
        private void HideTabItems(IList<TabItem> tabItemsToHide)
        {
            foreach (var tabItem in tabItemsToHide)
            {
                if (tabItem.Visibility != Visibility.Collapsed)
                    tabItem.Visibility = Visibility.Hidden;
            }
        }


        /// <summary>
        /// Matches by reference between the DocumentViewInfo.View inside the tab and the given
        /// element.
        /// </summary>
        private bool IsMatchingTabItem(TabItem tabItem, FrameworkElement viewToMatchWithinTabItem)
        {
            if (tabItem == null)
                return false;

            var viewInfoWithinTabitem = GetViewInfoFromTabItem(tabItem);
            return viewInfoWithinTabitem != null && viewInfoWithinTabitem.View == viewToMatchWithinTabItem;

        }

        /// <summary>
        /// Returns true if the view model of the preview tab is the active item of the dock view model
        /// </summary>
        private bool IsPreviewTabActiveContent(TabItem previewTabItem)
        {
            // Compares the tab's view model to DockViewModel.ActiveItem. A view model that is not
            // a DocumentViewModelBase casts to null, which matches only when ActiveItem is also
            // null.
            if (previewTabItem == null)
                return false;

            var viewInfo = GetViewInfoFromTabItem(previewTabItem);
            return viewInfo != null && (viewInfo.ViewModel as DocumentViewModelBase) == ViewModel.ActiveItem;
        }

        /// <summary>
        /// Returns true if preview tab is imediate of Tab at which cursor has been clicked
        /// </summary>
        private bool IsPreviewTabImmediateNextToCurrentOnRight(TabItem currentTabItem)
        {
            // True when the preview's index is exactly one more than the current tab's; for
            // example a current tab at 2 and the preview at 3.
            var previewTabItem = GetPreviewTabItem();
            return currentTabItem != null && previewTabItem != null &&
                    1 == GetIndexOfTabItem(previewTabItem) - GetIndexOfTabItem(currentTabItem);
        }


        /// <summary>
        /// Overlap means the non-Collapsed tabs times 200 exceed the holder width; 5 tabs (1000) in
        /// a 900 wide panel overlap. It is always false without a preview tab.
        /// </summary>
        private bool IsPreviewTabOverlap()
        {
            var tabItemsForCalculation = GetTabsToConsiderForPreviewTabMargin();
            if (tabItemsForCalculation != null)
            {
                if (GetTotalTabItemsSize(tabItemsForCalculation) > _tabItemsHolder.ActualWidth)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Counts only Visible tabs and uses TabItemWidth without the margin. Example: width 900
        /// with 4 visible tabs leaves 100, which is under 200, so this is false. With no holder it
        /// returns true.
        /// </summary>
        private bool IsSpaceAvailableForNewPreviewTabItem()
        {
            if (_tabItemsHolder != null)
            {
                var availableSpace = this._tabItemsHolder.ActualWidth;
                var usedSpace = TabItemWidth * GetVisibleItemsCount();

                if (availableSpace - usedSpace < TabItemWidth)
                    return false;
            }

            return true;
        }

        // Determines whether the view associated with the tabItem is the preview tab
        private bool IsTabItemPreviewTab(TabItem tabItem)
        {
            // The tab must not be null, since GetValue is called on it directly; both callers
            // check this first.
            var tabItemAssistedInfo = tabItem.GetValue(PreviewTabAttachedProperties.PreviewTabInfoProperty) as PreviewTabAssistedInfo;
            return tabItemAssistedInfo != null && tabItemAssistedInfo.IsPreviewTab;
        }
        /// <summary>
        /// Makes the preview tab permanent, activates its content in the docking manager
        /// and moves it to the first position
        /// </summary>
        private void MakePreviewTabPermanent(TabItem previewTabItem)
        {
            // With no view info the tab is left untouched. The margin reset, the MouseUp unhook
            // and the activation happen before the info check, so a tab without info is activated
            // but neither unflagged nor moved.
            var viewInfo = GetViewInfoFromTabItem(previewTabItem);
            if (viewInfo == null)
                return;

            // Reset Margin
            previewTabItem.Margin = PermanentTabItemMargin;

            //Remove this event..we still need event on other tabs
            previewTabItem.MouseUp -= OnPreviewTabItemMouseUp;

            // ActiveContent is given the DocumentViewInfo itself, the same object the
            // LayoutDocument holds as content.
            AssociatedObject.ActiveContent = GetViewInfoFromTabItem(previewTabItem);

            var tabItemInfo = previewTabItem.GetValue(PreviewTabAttachedProperties.PreviewTabInfoProperty) as PreviewTabAssistedInfo;
            if (tabItemInfo == null)
                return;

            tabItemInfo.IsPreviewTab = false;

            // update IsPreviewTab so that the tab colour is updated properly
            previewTabItem.SetValue(StylesAttachedProperties.IsPreviewTabProperty, false);

            // The move happens last, after the preview flags are cleared.
            MoveTabItem(GetIndexOfTabItem(previewTabItem), 0);
        }
        /// <summary>
        /// Hides tab items so that space is made for a new preview tab item
        /// </summary>
        private void MakeSpaceAvailableForNewPreviewTabItem()
        {
            // Hides every child from index visibleCount - 1 to the end. Example: 6 children, 4 of
            // them Visible, so children 3, 4 and 5 become Hidden. This frees the last visible slot
            // when the visible tabs come first.
            if (_tabItemsHolder == null || _tabItemsHolder.Children.Count <= 0)
                return;

            var index = this._tabItemsHolder.Children.Count - 1;

            var visibleItemsCount = GetVisibleItemsCount();

            if (visibleItemsCount == 0)
                return;

            for (int i = visibleItemsCount - 1; i <= index; i++)
            {
                var tabItem = this._tabItemsHolder.Children[i] as TabItem;
                if (tabItem != null)
                    tabItem.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reorders the model children of the current pane. It is a no-op for equal indexes, or
        /// when the pane or its model is not a LayoutGroup&lt;LayoutContent&gt;; the header panel
        /// follows the model.
        /// </summary>
        private void MoveTabItem(int oldIndex, int newIndex)
        {
            if (oldIndex != newIndex)
            {
                var group = _documentPaneControl?.Model as LayoutGroup<LayoutContent>;

                group?.MoveChild(oldIndex, newIndex);
            }
        }


        /// <summary>
        /// Raised by the LayoutInitializer after insertion. Tab setup is deferred to the view's
        /// Loaded event, and unsubscribing first keeps a re-inserted view from getting the handler
        /// twice.
        /// </summary>
        private void OnDockManagerDocumentAdded(
                                        object sender, DocumentInsertedEventArgs e)
        {
            //keep track of the preview item being inserted, since the ActualWidth of the Preview tab is valid
            //after this event otherwise..

            var viewInfo = e.LayoutDocument.Content as DocumentViewInfo;
            if (viewInfo == null)
                return;

            var frameworkElement = viewInfo.View as FrameworkElement;
            if (frameworkElement == null)
                return;

            //keep track of when the view of the preview tab has been loaded, so we can flag new preview tab
            //being added
            frameworkElement.Loaded -= OnDocumentViewLoaded;
            frameworkElement.Loaded += OnDocumentViewLoaded;
        }

        private void OnDockManagerDocumentAdding(
                                        object sender, DocumentInsertedEventArgs e)
        {
            // Only documents flagged as preview trigger freeing space; permanent documents are
            // inserted as they are.
            var viewInfo = e.LayoutDocument.Content as DocumentViewInfo;
            if (viewInfo != null && viewInfo.IsPreviewDocument)
            {
                //keep track of the ActualWidth in case the new document needs more space
                HandleSpaceAvailabilityForNewPreviewTabItem();
            }
        }

        /// <summary>
        /// Initialize Starting Point for Preview Tab Save DocumentManager in behavior
        /// </summary>
        private void OnDockManagerLoaded(object sender, RoutedEventArgs e)
        {
            // One-shot handler that unsubscribes itself. When the LayoutUpdateStrategy is not a
            // LayoutInitializer, the insert events are never hooked, so inserted documents never
            // reach OnDocumentViewLoaded through this path.
            var dockingManager = sender as DockingManager;
            if (dockingManager == null)
                return;

            // after this load virtualization of tab item will start...
            // so layoutInitializer has to be given item before this start
            dockingManager.Loaded -= OnDockManagerLoaded;
            var layoutInitializer = dockingManager.LayoutUpdateStrategy as LayoutInitializer;
            if (layoutInitializer == null)
                return;

            layoutInitializer.DocumentInsertingEvent -= OnDockManagerDocumentAdding;
            layoutInitializer.DocumentInsertingEvent += OnDockManagerDocumentAdding;

            // when a document is added we can handle opening previwe tab etc.
            layoutInitializer.DocumentInsertedEvent -= OnDockManagerDocumentAdded;
            layoutInitializer.DocumentInsertedEvent += OnDockManagerDocumentAdded;
        }

        /// <summary>
        /// The pane that changed size becomes the current pane and its header panel the current
        /// holder, before any space handling runs.
        /// </summary>
        private void OnDocumentPaneControlSizeChanged(object sender, SizeChangedEventArgs e)
        {


            var layoutDocumentPaneControl = sender as LayoutDocumentPaneControl;
            if (layoutDocumentPaneControl == null)
                return;

            _documentPaneControl = layoutDocumentPaneControl;

            SetTabItemsHolder(_documentPaneControl);

            if (e.NewSize != e.PreviousSize)
            {
                var isTabMarginChanged = HandleDockHeaderPanelSizeChanged(e.PreviousSize.Width, e.NewSize.Width);

                // When hiding or showing has not already set the margin, it is set here against
                // the new holder width.
                if (!isTabMarginChanged && _tabItemsHolder != null)
                    SetPreviewTabMargin(_tabItemsHolder.ActualWidth, GetTabsToConsiderForPreviewTabMargin());
            }
        }

        /// <summary>
        /// Sets up the tab item of a loaded document view as preview tab or permanent tab
        /// and registers the related events
        /// </summary>
        private void OnDocumentViewLoaded(object sender, RoutedEventArgs e)
        {
            // The order matters. The pane and holder come first, because LoadDocumentPaneTabPanels
            // falls back to _tabItemsHolder for a single pane. The panels must be known before the
            // drop-down lookup and event registration that iterate them. SetUpTabItemAssistedInfo
            // reads IsPreviewDocument, which RegisterTabItemEvents clears afterwards.
            var documentView = (FrameworkElement)sender;
            SetDocumentPaneControl(documentView);
            SetTabItemsHolder(_documentPaneControl);
            LoadDocumentPaneTabPanels(documentView);
            SetOverflowDropDownContextMenu();

            // Find corresponding item of TabControl
            var matchingTabItem = GetMatchingTabItem(documentView);

            if (matchingTabItem == null)
                return;

            HandleTabItemVisibilityOnLoad(matchingTabItem);

            RegisterDocumentPaneAndRelatedObjectEvents();

            var viewInfoInsideTabItem = GetViewInfoFromTabItem(matchingTabItem);

            SetUpTabItemAssistedInfo(viewInfoInsideTabItem);
            HandleTabItemIndexChangedOnLoad(matchingTabItem);

            // _tabItemsHolder is not null here, because GetMatchingTabItem only finds a tab when a
            // holder is set.
            SetPreviewTabMargin(_tabItemsHolder.ActualWidth, GetTabsToConsiderForPreviewTabMargin());

            RegisterTabItemEvents(viewInfoInsideTabItem);
            // Finally points the current holder and pane back at the active pane, even when the
            // loaded view sits in another pane.
            HandleLoadedOfInActvePanelDocument(sender);
        }

        /// <summary>
        /// Entry point for the view model. viewInfo is dereferenced directly, and only the current
        /// holder is searched for its tab.
        /// </summary>
        public void MakePermanent(DocumentViewInfo viewInfo)
        {
            var frameworkElement = viewInfo.View as FrameworkElement;
            if (frameworkElement == null)
                return;

            var matchingTabItem = GetMatchingTabItem(frameworkElement);
            if (matchingTabItem != null)
            {
                MakePreviewTabPermanent(matchingTabItem);
            }
        }

        private void OnDropDownButtonClick(object sender, RoutedEventArgs e)
        {
            // The pane owning the clicked button becomes current, so the menu's mouse-down handler
            // works on that pane's tabs.
            var documentPaneControl = FindParent<LayoutDocumentPaneControl>(sender as DropDownButton);

            if (documentPaneControl == null)
                return;

            _documentPaneControl = documentPaneControl;

            SetTabItemsHolder(_documentPaneControl);
        }

        private void OnDropDownContextMenuPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hides tabs that overlap the preview before a menu entry is chosen. _tabItemsHolder
            // must already be set, since it is dereferenced directly.
            HandlePreviewTabOverlap(_tabItemsHolder.ActualWidth);
        }

        /// <summary>
        /// Used When User Clicks for Making tab permanent Move function will not be allowed for
        /// current tab, will make tab permanent and also register events for permanent tab item
        /// </summary>
        private void OnPreviewTabItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            var tabItem = sender as TabItem;

            if (tabItem == null || _tabItemsHolder == null)
                return;

            var index = this._tabItemsHolder.Children.IndexOf(tabItem);

            // Clicks on a tab that is last in the panel, or not in it, are ignored. With 4
            // children, a preview at index 3 stays preview, while one at index 1 is made permanent
            // and moved to index 0.
            if (index < 0 || index == this._tabItemsHolder.Children.Count - 1)
                return;

            MakePreviewTabPermanent(tabItem);
            RegisterPermanentTabEvents(tabItem);
        }

        private void OnTabItemPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Every new left press turns repositioning back on, undoing a false left by an earlier
            // drag.
            _tabMouseDownPoint = e.GetPosition(sender as FrameworkElement);

            // Setting it here only so that..when preview tab is next to current tab..we don't have left drag also handeled
            SetLayoutDocumentPaneCanRepositionItems(sender, true);
        }

        /// <summary>
        /// Set Tab As Permanent Tab..By setting can move item false of its Document Layour control
        /// </summary>
        private void OnTabItemPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // diff.X is negative on a rightward move: a press at 10 and a current X of 12 give -2,
            // and 2 > 1 passes.
            var currentPoint = e.GetPosition(sender as FrameworkElement);
            var diff = _tabMouseDownPoint - currentPoint;

            if (e.LeftButton == MouseButtonState.Pressed &&
                _tabMouseDownPoint.X - currentPoint.X < 0 &&
                Math.Abs(diff.X) > TabItemMouseRightDragTolerance)
            {
                if (IsPreviewTabImmediateNextToCurrentOnRight(sender as TabItem))
                {
                    // Turns off item reordering for the whole pane when dragging this tab right
                    // toward the preview directly beside it.
                    SetLayoutDocumentPaneCanRepositionItems(sender, false);
                }
            }
        }

        private void RegisterDocumentPaneAndRelatedObjectEvents()
        {
            RegisterDocumentPaneControlsEvents();

            RegisterOverflowDropDownContextMenuEvents();
        }

        private void RegisterDocumentPaneControlEvents(DocumentPaneTabPanel panel)
        {
            // Unsubscribing first keeps one size handler per pane, even though this runs on every
            // document load.
            var documentPaneControl = FindParent<LayoutDocumentPaneControl>(panel);

            if (documentPaneControl == null)
                return;

            documentPaneControl.SizeChanged -= OnDocumentPaneControlSizeChanged;
            documentPaneControl.SizeChanged += OnDocumentPaneControlSizeChanged;
        }

        private void RegisterDocumentPaneControlsEvents()
        {
            foreach (var panel in this._documentPaneTabPanels)
            {
                RegisterDocumentPaneControlEvents(panel);
            }
        }

        private void RegisterOverflowDropDownContextMenuEvents()
        {
            foreach (var button in _dropDownButtons)
            {
                // Buttons that are null or have no DropDownContextMenu are skipped.
                if (button != null && button.DropDownContextMenu != null)
                {
                    button.Click -= OnDropDownButtonClick;
                    button.Click += OnDropDownButtonClick;

                    button.DropDownContextMenu.PreviewMouseDown -= OnDropDownContextMenuPreviewMouseDown;
                    button.DropDownContextMenu.PreviewMouseDown += OnDropDownContextMenuPreviewMouseDown;
                }
            }
        }

        /// <summary>
        /// Permanent tabs get no MouseUp handler, so clicking them never runs the permanent
        /// conversion again.
        /// </summary>
        private void RegisterPermanentTabEvents(TabItem tabItem)
        {
            tabItem.PreviewMouseLeftButtonDown -= OnTabItemPreviewMouseLeftButtonDown;
            tabItem.PreviewMouseLeftButtonDown += OnTabItemPreviewMouseLeftButtonDown;

            tabItem.PreviewMouseMove -= OnTabItemPreviewMouseMove;
            tabItem.PreviewMouseMove += OnTabItemPreviewMouseMove;

            // To fix if visible property gets changed..it returns false that means it got hided..hence
            // set it back to true again
            tabItem.IsVisibleChanged -= TabItem_IsVisibleChanged;
            tabItem.IsVisibleChanged += TabItem_IsVisibleChanged;
        }

        /// <summary>
        /// Shows again a selected tab that became Hidden, for instance through HideTabItems or
        /// MakeSpaceAvailableForNewPreviewTabItem. A selected Collapsed tab is left alone.
        /// </summary>
        private void TabItem_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var tabItem = sender as TabItem;
            if (tabItem != null && tabItem.Visibility != Visibility.Visible)
            {
                if (tabItem.IsSelected && tabItem.Visibility == Visibility.Hidden)
                    tabItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// A preview tab gets the click-to-make-permanent handler and the drag check, but no
        /// left-button-down or IsVisibleChanged handler.
        /// </summary>
        private void RegisterPreviewTabEvents(TabItem previewTabItem)
        {
            if (previewTabItem == null)
                return;


            previewTabItem.MouseUp -= OnPreviewTabItemMouseUp; //for making preview tab permanent
            previewTabItem.MouseUp += OnPreviewTabItemMouseUp;

            previewTabItem.PreviewMouseMove -= OnTabItemPreviewMouseMove;
            previewTabItem.PreviewMouseMove += OnTabItemPreviewMouseMove;
        }

        /// <summary>
        /// Chooses preview or permanent handlers from IsPreviewDocument and then clears the flag,
        /// so a later load of the same view takes the permanent branch.
        /// </summary>
        private void RegisterTabItemEvents(DocumentViewInfo viewInfoWithinTabItem)
        {
            if (viewInfoWithinTabItem == null)
                return;

            var tab = GetMatchingTabItem(viewInfoWithinTabItem.View as FrameworkElement);

            if (tab == null)
                return;

            // opened tabItem in preview mode
            if (viewInfoWithinTabItem.IsPreviewDocument)
            {
                RegisterPreviewTabEvents(tab);
            }
            else
            {
                RegisterPermanentTabEvents(tab);
            }

            viewInfoWithinTabItem.IsPreviewDocument = false; // reset IsPreviewDocument property, because now this tab is not Preview Tab ..and might be open from
            // some other ViewManager first time
        }

        /// <summary>
        /// Unsubscribes the size handler from the previous pane before replacing it.
        /// RegisterDocumentPaneControlsEvents subscribes the panes of the current group again
        /// afterwards.
        /// </summary>
        private void SetDocumentPaneControl(FrameworkElement view)
        {
            if (view == null)
                return;

            if (_documentPaneControl != null)
            {
                _documentPaneControl.SizeChanged -= OnDocumentPaneControlSizeChanged;
            }

            _documentPaneControl = FindParent<LayoutDocumentPaneControl>(view);
        }

        /// <summary>
        /// Starts from the first LayoutDocumentTabItem that FindVisualChildren yields under the
        /// sender (the tab in both callers) and goes to its model's parent pane. The flag then
        /// applies to every tab in that pane.
        /// </summary>
        private void SetLayoutDocumentPaneCanRepositionItems(object sender, bool canRepositionItems)
        {
            var layoutDocumentPaneControl = sender as DependencyObject;

            var layoutDocument = layoutDocumentPaneControl?.FindVisualChildren<LayoutDocumentTabItem>().FirstOrDefault();

            var currentLayoutGroup = layoutDocument?.Model?.Parent;
            var layoutDocumentPane = currentLayoutGroup as LayoutDocumentPane;

            if (layoutDocumentPane != null)
                layoutDocumentPane.CanRepositionItems = canRepositionItems;
        }

        /// <summary>
        /// Looks up the "MenuDropDownButton" template part of each tracked pane. A failed cast
        /// appends null, and each call appends again.
        /// </summary>
        private void SetOverflowDropDownContextMenu()
        {
            foreach (var panelTab in _documentPaneTabPanels)
            {
                var documentPaneControl = FindParent<LayoutDocumentPaneControl>(panelTab);
                if (documentPaneControl != null)
                    _dropDownButtons.Add(documentPaneControl.Template.FindName("MenuDropDownButton", documentPaneControl) as DropDownButton);
            }
        }

        /// <summary>
        /// Set Margin
        /// </summary>
        private void SetPreviewTabMargin(double availableDisplayAreaForTabs, IEnumerable<TabItem> tabItemsForMarginCalculation)
        {
            // Does nothing when the list is null (no preview tab) or when no preview tab is found.
            if (tabItemsForMarginCalculation != null)
            {
                var previewTabItem = GetPreviewTabItem();
                if (previewTabItem != null)
                {
                    previewTabItem.Margin = GetCalculatedMargin(availableDisplayAreaForTabs, tabItemsForMarginCalculation);
                }
            }
        }

        private void SetTabItemsHolder(LayoutDocumentPaneControl documentPaneControl)
        {
            // A null pane leaves the current holder unchanged.
            if (documentPaneControl != null)
                _tabItemsHolder = documentPaneControl.Template.FindName("HeaderPanel", documentPaneControl) as DocumentPaneTabPanel;
        }

        /// <summary>
        /// Makes sure every loaded tab carries an info object. Only preview documents get
        /// IsPreviewTab and the preview style; permanent documents keep the info as it was created.
        /// </summary>
        private void SetUpTabItemAssistedInfo(DocumentViewInfo viewInfoWithinTab)
        {
            if (viewInfoWithinTab != null)
            {
                var currentTabItem = GetMatchingTabItem(viewInfoWithinTab.View as FrameworkElement);

                if (currentTabItem == null)
                    return;

                var tabItemAssistedInfo = currentTabItem.GetValue(PreviewTabAttachedProperties.PreviewTabInfoProperty) as PreviewTabAssistedInfo;
                if (tabItemAssistedInfo == null)
                {
                    tabItemAssistedInfo = new PreviewTabAssistedInfo();
                    currentTabItem.SetValue(PreviewTabAttachedProperties.PreviewTabInfoProperty, tabItemAssistedInfo);
                }

                if (!viewInfoWithinTab.IsPreviewDocument)
                    return;

                tabItemAssistedInfo.IsPreviewTab = true;
                currentTabItem.SetValue(StylesAttachedProperties.IsPreviewTabProperty, true);
            }
        }

        /// <summary>
        /// Hidden and Collapsed tabs alike become Visible.
        /// </summary>
        private void ShowTabItems(IList<TabItem> tabItemsToShow)
        {
            foreach (var tabItem in tabItemsToShow)
            {
                if (tabItem.Visibility != Visibility.Visible)
                {
                    tabItem.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// After a removal, only the preview margin is recomputed against the current holder width;
        /// no tabs are shown or hidden.
        /// </summary>
        private void ViewModel_documentRemoved(object sender, EventArgs e)
        {
            if (this._tabItemsHolder != null)
                SetPreviewTabMargin(this._tabItemsHolder.ActualWidth, GetTabsToConsiderForPreviewTabMargin());
        }


        #endregion
        #endregion


        public IList<DocumentViewInfo> GetAllPreviewViewInfo()
        {
            return GetAllPreviewViewInfoImpl();
        }

        /// <summary>
        /// Yields at most one preview tab per tracked header panel, across all panes of the group.
        /// An entry can be null when a preview tab's content is not a DocumentViewInfo.
        /// </summary>
        private List<DocumentViewInfo> GetAllPreviewViewInfoImpl()
        {
            return _documentPaneTabPanels
                        .Select(panel => GetPreviewTabItemFromPanel(panel))
                        .Where(previewTab => (previewTab != null))
                        .Select(previewTab => GetViewInfoFromTabItem(previewTab)).ToList();
        }

        /// <summary>
        /// Fallback for when the view has no visual parent pane. It searches the DockingManager's
        /// logical descendants and returns the first pane whose items hold a DocumentViewInfo with
        /// this view. Each item is cast to LayoutContent.
        /// </summary>
        private LayoutDocumentPaneControl FindLayoutDocumentPaneControlOfTabItem(FrameworkElement view)
        {
            if (view == null)
                return null;

            foreach (var documentPaneControl in base.AssociatedObject.FindLogicalChildren<LayoutDocumentPaneControl>())
            {
                if (documentPaneControl.Items.Count > 0)
                {
                    foreach (var viewInfo in documentPaneControl.Items)
                    {
                        var documentViewInfo = ((LayoutContent)viewInfo).Content as DocumentViewInfo;
                        if (documentViewInfo != null && documentViewInfo.View == view)
                        {
                            return documentPaneControl;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetPreviewTabItem, but over a given panel instead of the current holder.
        /// </summary>
        private TabItem GetPreviewTabItemFromPanel(DocumentPaneTabPanel panel)
        {
            if (panel == null)
                return null;

            foreach (var child in panel.Children)
            {
                var tabItem = child as TabItem;
                if (tabItem != null && IsTabItemPreviewTab(tabItem))
                {
                    return tabItem;
                }
            }

            return null;
        }


        #region OnActiveContentChangedHandling

        /// <summary>
        /// After an activation, the active pane and its header panel become the current ones for
        /// all later tab operations.
        /// </summary>
        private void HandleActiveContentChangedOfAlreadyLoadedDocument(FrameworkElement documentView)
        {
            SetActiveDocumentPaneTabPanel(documentView);

            _tabItemsHolder = _activeDocumentPaneTabPanel;
            _documentPaneControl = _activeDocumentPaneControl;
        }

        private void HandleLoadedOfInActvePanelDocument(object sender)
        {
            // The active pane is recomputed only when the loaded view is the active content. In
            // every case the current holder and pane are reset to the active ones, which stay null
            // until an activation has been seen.
            var activeViewInBehavoir = base.AssociatedObject.ActiveContent as DocumentViewInfo;
            var senderView = activeViewInBehavoir?.View;
            if (sender == senderView)
            {
                SetActiveDocumentPaneTabPanel(sender);
            }

            _tabItemsHolder = _activeDocumentPaneTabPanel;
            _documentPaneControl = _activeDocumentPaneControl;
        }


        /// <summary>
        /// Collects the tab panels of all document panes of the group containing the document view
        /// </summary>
        /// <param name="documentView"></param>
        private void LoadDocumentPaneTabPanels(FrameworkElement documentView)
        {
            // Single pane or no group: only the current holder is tracked, so SetTabItemsHolder
            // must run first. Multiple panes: the "HeaderPanel" of each pane is tracked, including
            // nulls when the template lookup fails.
            _documentPaneTabPanels.Clear();

            var documentGroupControl = FindParent<LayoutDocumentPaneGroupControl>(documentView);

            if (documentGroupControl != null && documentGroupControl.Children.Count > 1)
            {
                foreach (var child in documentGroupControl.Children)
                {
                    var documentPaneControl = child as LayoutDocumentPaneControl;
                    if (documentPaneControl != null)
                    {
                        var panel = documentPaneControl.Template.FindName("HeaderPanel", documentPaneControl) as DocumentPaneTabPanel;

                        _documentPaneTabPanels.Add(panel);
                    }
                }
            }
            else
            {
                _documentPaneTabPanels.Add(_tabItemsHolder);
            }
        }

        /// <summary>
        /// Maps the activated view model to its DocumentViewInfo in Documents and makes that the
        /// DockingManager's active content. The first match wins; without a match nothing changes.
        /// </summary>
        private void OnActivationProcessed(object sender, ActivationProcessedEventArgs e)
        {
            foreach (var item in ViewModel.Documents)
            {
                if (item.ViewModel == e.Item)
                {
                    AssociatedObject.ActiveContent = item;
                    break;
                }
            }
        }

        private void OnDockManagerActiveContentChanged(object sender, EventArgs e)
        {
            var dockingManager = sender as DockingManager;
            // The chain runs from Layout.ActiveContent to a LayoutDocument, then a
            // DocumentViewInfo, then a FrameworkElement view. Any missing link ends the handler.
            if (dockingManager?.Layout == null)
            {
                return;
            }

            var layoutDocument = dockingManager.Layout.ActiveContent as LayoutDocument;
            if (layoutDocument == null)
            {
                return;
            }

            var documentView = (layoutDocument.Content as DocumentViewInfo)?.View as FrameworkElement;
            if (documentView == null)
            {
                return;
            }

            // The visual parent is tried first; the logical search covers views that are not in
            // the visual tree.
            var documentPaneControl = FindParent<LayoutDocumentPaneControl>(documentView) ?? FindLayoutDocumentPaneControlOfTabItem(documentView);
            if (documentPaneControl == null)
                return;
            _documentPaneControl = documentPaneControl;
            HandleActiveContentChangedOfAlreadyLoadedDocument(documentView);
        }

        private void RegisterDockManagerActiveContentChangedEvent()
        {
            AssociatedObject.ActiveContentChanged -= OnDockManagerActiveContentChanged;
            AssociatedObject.ActiveContentChanged += OnDockManagerActiveContentChanged;
        }
        private void SetActiveDocumentPaneTabPanel(object sender)
        {
            // When no pane is found, _activeDocumentPaneControl becomes null while
            // _activeDocumentPaneTabPanel keeps its previous value.
            _activeDocumentPaneControl = FindParent<LayoutDocumentPaneControl>(sender as DependencyObject) ?? FindLayoutDocumentPaneControlOfTabItem(sender as FrameworkElement);
            if (_activeDocumentPaneControl != null)
                _activeDocumentPaneTabPanel = _activeDocumentPaneControl.Template.FindName("HeaderPanel", _activeDocumentPaneControl) as DocumentPaneTabPanel;
        }
        #endregion
    }
}
