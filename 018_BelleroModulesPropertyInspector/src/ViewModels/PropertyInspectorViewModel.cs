using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.PropertyInspector.Helpers;
using Bellero.Shared.Extensions;
using Bellero.Shared.Helpers;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Caliburn.Micro;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.ValidationSystem;
using Prism.Commands;
using WPFLocalizeExtension.Engine;
using Binding = Domain.Core.BindingSystem.Binding;
using DelegateCommand = Prism.Commands.DelegateCommand;

namespace Bellero.Modules.PropertyInspector.ViewModels
{
    /// <summary>
    /// A class that implements the logic behind Property Inspector.
    /// </summary>
    /// <seealso cref="Bellero.Core.TabManagement.GlobalToolViewModelBase" />
    /// <seealso cref="Domain.Core.Common.IStoreAssociated" />
    public class PropertyInspectorViewModel : GlobalToolViewModelBase, IStoreAssociated, IScreenAssociated, IPropertyChangeListener
    {
        /// <summary>
        /// The property inspector view type
        /// </summary>
        private const string PropertyInspectorViewType = "PropertyInspectorViewType";
        /// <summary>
        /// The category view
        /// </summary>
        private const string CategoryView = "CategoryView";

        /// <summary>
        /// All properties view
        /// </summary>
        private const string AllPropertiesView = "AllPropertiesView";

        /// <summary>
        /// The minimum count of properties in the object to show the Favorites tab.
        /// </summary>
        private const int MinCountForFavorites = 5;

        /// <summary>
        /// The name property
        /// </summary>
        private const string NameProperty = "Name";
        /// <summary>
        /// The description property
        /// </summary>
        private const string DescriptionProperty = "Description";

        /// <summary>
        /// The localization file name of the property inspector.
        /// </summary>
        private const string LocalizationFileName = "Bellero.PropertyInspector.Localization";

        /// <summary>
        /// The maximum count of objects allowed in a multi-selection.
        /// </summary>
        private const int MultiSelectLimit = 1000;

        /// <summary>
        /// The delay in milliseconds used by the method invokers.
        /// </summary>
        private const int DelayInMs = 300;

        /// <summary>
        /// The can configure properties
        /// </summary>
        private bool _canConfigureProperties;

        /// <summary>
        /// Indicates if the selected object has any property, it can be used for both single and multiple selection.
        /// </summary>
        private bool _hasProperties;

        /// <summary>
        /// The can configure favorites
        /// </summary>
        private bool _canConfigureFavorites = true;

        /// <summary>
        /// The search text
        /// </summary>
        private string _searchText;

        /// <summary>
        /// The selected editor
        /// </summary>
        private PropertyEditorItem _selectedEditor;

        /// <summary>
        /// The selected objects
        /// </summary>
        private IList<PropertyObject> _selectedObjects;

        /// <summary>
        /// The primary property information
        /// </summary>
        private PrimaryPropertyInfo _primaryPropertyInfo;

        /// <summary>
        /// The event manager
        /// </summary>
        private readonly IEventManager _eventManager;

        /// <summary>
        /// The name error level
        /// </summary>
        private ErrorLevel _nameErrorLevel;

        /// <summary>
        /// The current and new property editors information
        /// </summary>
        private PropertyEditorViewInfo _propertyEditorsInfo;

        /// <summary>
        /// Indicates whether a change to the selected object/s is in progress
        /// </summary>
        private bool _isChangeInProgress;

        /// <summary>
        /// The position of the scrollbar
        /// </summary>
        private Point _scrollPosition;

        /// <summary>
        /// The changes to be processed after the in-progress object/s change is completed
        /// </summary>
        private readonly List<ObjectModifiedEventArgs> _changesToProcess = new List<ObjectModifiedEventArgs>();

        /// <summary>
        /// Indicates whether the property description area is expanded or not
        /// </summary>
        private bool _isDescriptionAreaExpanded;

        /// <summary>
        /// The application environment service
        /// </summary>
        private readonly IAppEnvService _appEnvService;

        /// <summary>
        /// The validation data provider
        /// </summary>
        private readonly IValidationDataProviderService _validationDataProvider;

        /// <summary>
        /// The application settings service
        /// </summary>
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// The invoker for refreshing the inspector on selection change.
        /// </summary>
        private readonly DelayedMethodInvoker _selectionInvoker = new DelayedMethodInvoker(DelayInMs, DispatcherPriority.Loaded);

        /// <summary>
        /// The invoker for refreshing property editors on change within Propertyinspector.
        /// </summary>
        private readonly DelayedMethodInvoker _refreshInvoker = new DelayedMethodInvoker(DelayInMs, DispatcherPriority.ContextIdle);

        /// <summary>
        /// The property definition store.
        /// </summary>
        private readonly IPropertyDefinitionStore _propertyDefinitionStore;

        /// <summary>
        /// The store information
        /// </summary>
        private StoreInfo _storeInfo;

        /// <summary>
        /// Identifier of the selected screen. Null when Screen not applicable for selected object/s.
        /// </summary>
        private Guid? _screenUniqueId;

        /// <summary>
        /// The custom property editor information provider
        /// </summary>
        private IPropertyEditorProvider _customPropertyEditorInfoProvider;

        /// <summary>
        /// The tabs
        /// </summary>
        private IList<TabInfo> _tabs;

        /// <summary>
        /// The selected primary tab
        /// </summary>
        private TabInfo _selectedPrimaryTab;

        /// <summary>
        /// The selected secondary tab
        /// </summary>
        private SecondLevelTabInfo _selectedSecondaryTab;

        /// <summary>
        /// Whether tabs are being set
        /// </summary>
        private bool _applyingTabFilter;

        /// <summary>
        /// The navigation operation
        /// </summary>
        private DispatcherOperation _navigationOperation;

        /// <summary>
        /// The property editor builder
        /// </summary>
        private readonly IPropertyEditorBuilder _propertyEditorBuilder;

        /// <summary>
        /// The collection view source
        /// </summary>
        private readonly CollectionViewSource _collectionViewSource = new CollectionViewSource();

        /// <summary>
        /// The property inspector view state
        /// </summary>
        private readonly PropertyInspectorViewState _viewState = new PropertyInspectorViewState();

        /// <summary>
        /// The application service
        /// </summary>
        private readonly IApplicationService _applicationService;

        /// <summary>
        /// The favorite helper.
        /// </summary>
        private readonly FavoriteHelper _favoriteHelper;

        /// <summary>
        /// The semaphore slim
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The minimum property count to show progress.
        /// </summary>
        private const int MinCountToShowProgress = 50;

        /// <summary>
        /// Indicates whether the selected types combo box is needed.
        /// </summary>
        private bool _hasMultipleTypes;

        /// <summary>
        /// The collection that all types in the selection.
        /// </summary>
        private IList<string> _allTypes;

        /// <summary>
        /// The selected types.
        /// </summary>
        private readonly ObservableCollection<string> _selectedTypes = new ObservableCollection<string>();

        /// <summary>
        /// The type to ID collections map for current selection.
        /// </summary>
        private MultiValueDictionary<string, Guid> _currentTypeIdMap;

        /// <summary>
        /// The flag whether the type selection drop down is open.
        /// </summary>
        private bool _isTypeDropDownOpen;

        /// <summary>
        /// Refreshes the Property Editor collection. This collection is what is shown on the UI.
        /// Must call this method anytime the state of the collection changes.
        /// </summary>
        private void RefreshView()
        {
            // check if there is nothing to refresh
            if (_collectionViewSource.Source == null)
            {
                // nothing to refresh, simply return.
                return;
            }

            // Re-runs FilterFunction over every editor. It has to run after any change to the
            // search text, the selected tab or an IsExpanded flag, because the filter reads all of
            // them live.
            _collectionViewSource.View.Refresh();
            // An empty view means the filter hid every editor. IsSearchMatchFound only shows this
            // while a search is active and properties can be configured.
            IsSearchMatchFound = !_collectionViewSource.View.IsEmpty;
        }

        /// <summary>
        /// Resets the user interface state based on the new selected property object/s.
        /// </summary>
        /// <param name="selectedObjects">The selected objects.</param>
        /// <param name="propertyNameToNavigate">The name of the property the inspector is instructed to set focus on.</param>
        /// <returns></returns>
        private ObjectPropertyViewState SetupViewOnSelection(IList<PropertyObject> selectedObjects, string propertyNameToNavigate)
        {
            // The source must be set before SetTabs and the filter are applied. A null source (no
            // editors) leaves View null, so the filter assignment below is guarded.
            _collectionViewSource.Source = _propertyEditorsInfo?.PropertyEditors;

            // Tabs are set before RestoreState so that a saved or navigated tab can be found in
            // the new Tabs list.
            SetTabs();
            ExpandItemsMatchingSearchText();

            // RestoreState may change the selected tabs and expand editors. Those changes count
            // only once the filter below is attached.
            var state = RestoreState(selectedObjects, propertyNameToNavigate);

            if (_collectionViewSource.Source != null)
            {
                // The filter is assigned after the state is restored. Assigning Filter refreshes
                // the view, so a single refresh picks up the restored tabs and expansions.
                _collectionViewSource.View.Filter = FilterFunction;
            }

            // This reads View even when Source is null.
            IsSearchMatchFound = !_collectionViewSource.View.IsEmpty;

            return state;
        }

        /// <summary>
        /// Sets the tabs based on the loaded property editors and the search text.
        /// This method changes the filtering. After calling this, filtering must be refreshed. 
        /// </summary>
        private void SetTabs()
        {
            // The previous flag value is saved and restored in the finally block, so that nested
            // callers (PrepareTabsForNavigation, UpdateTabs) keep their own suppression.
            var applyingTabFilter = _applyingTabFilter;

            try
            {
                // Suppresses the per-setter RefreshView and the secondary-tab reset in
                // SelectedPrimaryTab, so both tabs can be set without an intermediate refresh.
                _applyingTabFilter = true;

                // no tab is needed if there is no property editor
                if (_propertyEditorsInfo == null)
                {
                    Tabs = null;
                    SelectedPrimaryTab = SelectedSecondaryTab = null;
                    return;
                }

                Tabs = PrepareTabsToShow(_propertyEditorsInfo);
                // The first tab is the search-results tab, the All tab, or the first category tab,
                // depending on PrepareTabsToShow.
                SelectedPrimaryTab = Tabs.First(); //All
                // Only a first-level category tab has children. Every other tab type leaves the
                // secondary tab null.
                SelectedSecondaryTab = (SelectedPrimaryTab as FirstLevelTabInfo)?.Children.FirstOrDefault(); //null
            }
            finally
            {
                _applyingTabFilter = applyingTabFilter;
            }
        }

        /// <summary>
        /// Prepares the tabs to show based on the package ID.
        /// </summary>
        /// <param name="viewInfo">The property editors view information.</param>
        /// <returns>The collection of <see cref="TabInfo"/> to show.</returns>
        private IList<TabInfo> PrepareTabsToShow(PropertyEditorViewInfo viewInfo)
        {
            // While searching, only the single search-results tab is offered. Category, Binding
            // and Favorites tabs are hidden.
            if (!string.IsNullOrEmpty(SearchText))
            {
                return new[] { TabHelper.CreateSearchResultsTabInfo() };
            }

            IList<TabInfo> tabs;
            // In flat view, or when no editor has a first-level category, the All tab takes the
            // place of the category tabs.
            if (!_isCategoryView || viewInfo.Tabs.Count == 0)
            {
                tabs = new List<TabInfo> { TabHelper.CreateAllPropertiesTabInfo() };
            }
            else
            {
                // This copies the list, so adding Binding or Favorites below never changes
                // viewInfo.Tabs.
                tabs = new List<TabInfo>(viewInfo.Tabs);
            }

            if (viewInfo.HasBindableProperties)
            {
                tabs.Add(TabHelper.CreateBindingTabInfo());
            }

            // The Favorites tab needs at least MinCountForFavorites (5) visible properties, for
            // example 4 gives no tab and 5 adds it.
            if (viewInfo.VisiblePropertyCount >= MinCountForFavorites)
            {
                tabs.Add(TabHelper.CreateFavoritesTabInfo());
            }

            return tabs;
        }

        /// <summary>
        /// Expands the items matching search text.
        /// </summary>
        private void ExpandItemsMatchingSearchText()
        {
            var searchText = SearchText;
            // Covers both null and empty search text.
            if (!(searchText?.Length > 0))
            {
                // no need to expand items because there is no search
                return;
            }

            if (_propertyEditorsInfo?.PropertyEditors == null)
            {
                return;
            }

            foreach (var editor in _propertyEditorsInfo.PropertyEditors)
            {
                // Only children of expandable parents need expanding. Top-level items are always
                // shown.
                if (editor.Parent?.CanExpand == true && InitialSearchFilter(editor, searchText))
                {
                    // Expanding the parents is required because FilterFunction hides any item
                    // whose parent chain is not fully expanded, even if the item matches the
                    // search.
                    ExpandParents(editor);
                }
            }
        }

        /// <summary>
        /// The filter function used to show property items that match the filter criteria.
        /// </summary>
        /// <param name="item">The property editor item.</param>
        /// <returns>true if the item matches the filter criteria, false otherwise.</returns>
        private bool FilterFunction(object item)
        {
            // The view source only ever holds PropertyEditorItem instances.
            var editorItem = item.Cast<PropertyEditorItem>();
            var searchText = SearchText;

            // The visibility and expansion check comes first. A collapsed parent hides a child on
            // every tab, including search results.
            if (!IsPropertyItemVisibleFinal(editorItem))
            {
                return false;
            }

            if (searchText?.Length > 0)
            {
                // While searching, the tab selection is ignored. The search matches the item
                // itself, any descendant or any ancestor.
                return SearchFilter(editorItem, searchText);
            }

            switch (SelectedPrimaryTab?.TabType)
            {
                case PropertyTabType.All:
                    return true;
                case PropertyTabType.Binding:
                    return BindingFilter(editorItem);
                case PropertyTabType.Favorites:
                    return FavoriteFilter(editorItem);
                case PropertyTabType.FirstLevel:
                    return CategoryFilter(editorItem, SelectedPrimaryTab, SelectedSecondaryTab);
            }

            // No tab selected (null Tabs) or a tab type not handled above hides everything.
            return false;
        }

        /// <summary>
        /// Indicates whether the object editor item should be shown initially when a text is searched.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <param name="searchText">The text to search.</param>
        /// <returns>true if the item should be shown, false otherwise.</returns>
        private bool InitialSearchFilter(PropertyEditorItem editorItem, string searchText)
        {
            if (!CanShowPropertyItem(editorItem))
            {
                return false;
            }

            // An item qualifies only if every ancestor passes CanShowPropertyItem and the item's
            // own display name matches. Matching ancestors are not enough here.
            return IsParentMatching(editorItem, CanShowPropertyItem) &&
                   IsSearchTextMatching(editorItem, searchText);
        }

        /// <summary>
        /// Indicates whether the object editor item should be shown when filtering based on search.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <param name="searchText">The text to search.</param>
        /// <returns>true if the item should be shown, false otherwise.</returns>
        private static bool SearchFilter(PropertyEditorItem editorItem, string searchText)
        {
            // A parent stays visible when a descendant matches, and descendants stay visible when
            // a parent matches, so the matched part of the tree stays connected.
            return IsSearchTextMatching(editorItem, searchText) ||
                   IsChildMatching(editorItem, c => IsSearchTextMatching(c, searchText)) ||
                   IsParentMatching(editorItem, p => IsSearchTextMatching(p, searchText));
        }

        /// <summary>
        /// Indicates if a name of specified editor item matches 
        /// the filter criteria based on the specified search text.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <param name="searchText">The search text.</param>
        /// <returns>true if match found; false otherwise.</returns>
        private static bool IsSearchTextMatching(PropertyEditorItem editorItem, string searchText)
        {
            //displayname is localized so we can use IndexOf here as we don't need culture ignore case
            return editorItem.DisplayName.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Indicates whether the specified binding editor item should be shown.
        /// </summary>
        /// <param name="editorItem">The property editor item.</param>
        /// <returns>true if the item should be shown.</returns>
        private static bool BindingFilter(PropertyEditorItem editorItem)
        {
            if (HasBindingValue(editorItem))
            {
                return true;
            }

            // A group stays visible in the Binding tab if any visible descendant carries a
            // relevant binding.
            return IsChildMatching(editorItem, HasBindingValue);
        }

        /// <summary>
        /// Gets a value indicating whether the specified property editor has a binding value.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns>True if the value found; false otherwise.</returns>
        private static bool HasBindingValue(PropertyEditorItem editorItem)
        {
            // A value only counts when it is a BindingValue whose type is not in IgnoredBindings.
            return editorItem.Value is BindingValue { BindingType: var t } &&
                   !IgnoredBindings.Contains(t);
        }

        /// <summary>
        /// The bindings to ignore.
        /// </summary>
        private static readonly ICollection<BindingType> IgnoredBindings = new HashSet<BindingType>
        {
            BindingType.InteractionTriggerBinding,
            BindingType.ContinuousInteractionTriggerBinding,
            BindingType.NavigationBinding
        };


        /// <summary>
        /// Indicates whether the specified favorite editor item should be shown.
        /// </summary>
        /// <param name="editorItem">The property editor item.</param>
        /// <returns>true if the item should be shown.</returns>
        private static bool FavoriteFilter(PropertyEditorItem editorItem)
        {
            // Favorites also keep their ancestors and descendants, so a favorite nested in a group
            // is still reachable.
            return editorItem.IsFavorite || IsChildMatching(editorItem, e => e.IsFavorite) || IsParentMatching(editorItem, e => e.IsFavorite);
        }

        /// <summary>
        /// Indicates whether the category editor item should be shown.
        /// </summary>
        /// <param name="editorItem">The property editor item.</param>
        /// <param name="primaryTab">The primary tab information.</param>
        /// <param name="secondaryTab">The secondary tab information.</param>
        /// <returns>true if the item should be shown.</returns>
        private static bool CategoryFilter(PropertyEditorItem editorItem, TabInfo primaryTab, TabInfo secondaryTab)
        {
            // This cast assumes the FirstLevel tab is a FirstLevelTabInfo. FilterFunction only
            // calls this for PropertyTabType.FirstLevel.
            var firstLevelCategory = primaryTab.Cast<FirstLevelTabInfo>().Category;
            // A zero (None) category matches nothing.
            if (firstLevelCategory == 0)
            {
                return false;
            }

            // No secondary tab selected means only items without a second-level category match.
            var secondLevelCategory = (secondaryTab as SecondLevelTabInfo)?.Category ?? SecondLevelCategory.None;
            // Children are checked so that a group is shown when any of its descendants belongs to
            // the tab.
            return IsCategoryMatching(editorItem, firstLevelCategory, secondLevelCategory) ||
                   IsChildMatching(editorItem, c => IsCategoryMatching(c, firstLevelCategory, secondLevelCategory));
        }

        /// <summary>
        /// Indicates whether the given categories matches.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <param name="firstLevelCategory">The first level category.</param>
        /// <param name="secondLevelCategory">The second level category.</param>
        /// <returns>true if the categories matches; false otherwise.</returns>
        private static bool IsCategoryMatching(PropertyEditorItem editorItem, FirstLevelCategory firstLevelCategory, SecondLevelCategory secondLevelCategory)
        {
            if (firstLevelCategory == 0)
            {
                return false;
            }

            // The categories are inherited. An item without its own category takes the nearest
            // ancestor's.
            var (firstCategory, secondCategory) = GetCategory(editorItem);

            // HasFlag treats the categories as flags. The item's category must contain every bit
            // of the tab's category.
            if (!firstCategory.HasFlag(firstLevelCategory))
            {
                return false;
            }

            // With no secondary tab, only uncategorised-at-level-two items match. With a secondary
            // tab, the item's second-level flags must include it.
            return secondCategory == SecondLevelCategory.None && secondLevelCategory == SecondLevelCategory.None ||
                   (secondLevelCategory != SecondLevelCategory.None && secondCategory.HasFlag(secondLevelCategory));
        }

        /// <summary>
        /// Gets the first and second level categories for the specified property editor item.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns>The collection of first and second level categories.</returns>
        private static (FirstLevelCategory FirstCategory, SecondLevelCategory SecondCategory) GetCategory(PropertyEditorItem editorItem)
        {
            var item = editorItem;

            var firstCategory = FirstLevelCategory.None;
            var secondCategory = SecondLevelCategory.None;

            // This walks up from the item. The nearest non-None value at each level wins, and the
            // walk stops once both levels are found.
            while (item != null)
            {
                if (firstCategory == FirstLevelCategory.None && item.FirstLevelCategory != FirstLevelCategory.None)
                {
                    firstCategory = item.FirstLevelCategory;
                }

                if (secondCategory == SecondLevelCategory.None && item.SecondLevelCategory != SecondLevelCategory.None)
                {
                    secondCategory = item.SecondLevelCategory;
                }

                if (firstCategory != FirstLevelCategory.None && secondCategory != SecondLevelCategory.None)
                {
                    break;
                }
                item = item.Parent;
            }

            return (firstCategory, secondCategory);
        }

        /// <summary>
        /// Gets the first and second level categories for the specified property definition.
        /// </summary>
        /// <param name="propertyDefinition">The property definition.</param>
        /// <returns>The collection of first and second level categories.</returns>
        private static (FirstLevelCategory FirstCategory, SecondLevelCategory SecondCategory) GetCategory(PropertyDefinition propertyDefinition)
        {
            var item = propertyDefinition;

            var firstCategory = FirstLevelCategory.None;
            var secondCategory = SecondLevelCategory.None;

            // This uses the same nearest-ancestor rule as the editor overload, applied to
            // definitions, so that navigation picks the same tab the filter would use.
            while (item != null)
            {
                if (firstCategory == FirstLevelCategory.None && item.FirstLevelCategory != FirstLevelCategory.None)
                {
                    firstCategory = item.FirstLevelCategory;
                }

                if (secondCategory == SecondLevelCategory.None && item.SecondLevelCategory != SecondLevelCategory.None)
                {
                    secondCategory = item.SecondLevelCategory;
                }

                if (firstCategory != FirstLevelCategory.None && secondCategory != SecondLevelCategory.None)
                {
                    break;
                }
                item = item.Parent;
            }

            return (firstCategory, secondCategory);
        }


        /// <summary>
        /// Indicates whether the any child matches the given criteria.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>true if the criteria fits any child.</returns>
        private static bool IsChildMatching(PropertyEditorItem editorItem, Func<PropertyEditorItem, bool> predicate)
        {
            // This searches all descendants, not only direct children, pruning branches at items
            // that cannot be shown.
            return editorItem
                .GetChildren()
                .Where(CanShowPropertyItem)
                .EnumerateHierarchy(e => e.GetChildren().Where(CanShowPropertyItem))
                .Any(predicate);
        }

        /// <summary>
        /// Indicates whether the any parent matches the given criteria.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>true if the criteria fits the parent.</returns>
        private static bool IsParentMatching(PropertyEditorItem editorItem, Func<PropertyEditorItem, bool> predicate)
        {
            var parent = editorItem.Parent;

            // This checks every ancestor up to the root, not only the direct parent.
            while (parent != null)
            {
                if (predicate.Invoke(parent))
                {
                    return true;
                }

                parent = parent.Parent;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the property item should be visible.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns>true if the property item can be shown.</returns>
        private static bool IsPropertyItemVisibleFinal(PropertyEditorItem editorItem)
        {
            return CanShowPropertyItem(editorItem) && IsParentExpandedAndVisible(editorItem);
        }

        /// <summary>
        /// Checks whether the property item should be visible regardless of whether it should be expandable.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns>true if the property item can be shown.</returns>
        private static bool CanShowPropertyItem(PropertyEditorItem editorItem)
        {
            // This currently accepts every item, so all visibility checks reduce to the expansion
            // checks.
            return true;
        }

        /// <summary>
        /// Checks whether the specified item and all its parents are meant to be visible.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns>true if the item and all its parents are visible.</returns>
        private static bool CanShowPropertyItemAndParent(PropertyEditorItem editorItem)
        {
            var item = editorItem;

            while (item != null)
            {
                if (!CanShowPropertyItem(item))
                {
                    return false;
                }

                item = item.Parent;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether the parent of the specified property item is expanded and visible.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns>true if the parent is expanded and visible.</returns>
        private static bool IsParentExpandedAndVisible(PropertyEditorItem editorItem)
        {
            var parent = editorItem.Parent;
            while (parent != null)
            {
                // Any collapsed ancestor hides the item, even if its direct parent is expanded.
                if (!parent.IsExpanded || !CanShowPropertyItem(parent))
                {
                    return false;
                }

                parent = parent.Parent;
            }

            return true;
        }

        /// <summary>
        /// The is category view
        /// </summary>
        private bool _isCategoryView = true;

        /// <summary>
        /// The is search match found
        /// </summary>
        private bool _isSearchMatchFound = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyInspectorViewModel" /> class.
        /// </summary>
        /// <param name="uiServiceProvider">The UI service provider.</param>
        /// <exception cref="ArgumentNullException">uiServiceProvider</exception>
        public PropertyInspectorViewModel(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }

            // The services are resolved once here. The resolved instances are kept for the
            // lifetime of the view model.
            _eventManager = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IEventManager>();
            _propertyEditorBuilder = uiServiceProvider.Resolve<IPropertyEditorBuilder>();
            _validationDataProvider = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IValidationDataProviderService>();

            _appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            _propertyDefinitionStore = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IPropertyDefinitionStore>();
            ToggleFavoriteCommand = new DelegateCommand<PropertyEditorItem>(OnToggleFavorite, CanToggleFavorite);
            ToggleCategoryViewCommand = new DelegateCommand(OnToggleView, CanToggleView);
            _favoriteHelper = uiServiceProvider.Resolve<FavoriteHelper>();

            _appSettings = uiServiceProvider.Resolve<IAppSettings>();

            ExpandAllPropertiesCommand = new DelegateCommand(OnExpandAll);
            CollapseAllPropertiesCommand = new DelegateCommand(OnCollapseAll);
            ToggleExpansionCommand = new DelegateCommand<PropertyEditorItem>(OnExpandCollapse);

            // These subscriptions are never removed in this class, so they live as long as the
            // event manager holds this instance.
            _eventManager.Subscribe<SelectedLanguageChangedArgs>(OnLanguageTableChanged);
            _eventManager.Subscribe<SelectionContextChangedEventArgs>(OnObjectSelectionChanged);
            _eventManager.Subscribe<ColorSetChangedEventArgs>(OnColorSetChanged);
            _eventManager.Subscribe<ValidationDataChangeEventArgs>(OnValidationDataChanged);
            _eventManager.Subscribe<ProjectClosedEventArgs>(OnProjectClosed);
            _eventManager.Subscribe<AfterProjectCreatedEventArgs>(OnProjectOpened);

            // The WPF localization engine raises PropertyChanged on culture changes. This handler
            // re-formats editor values and messages.
            LocalizeDictionary.Instance.PropertyChanged += OnApplicationLanguageChanged;
            // Any stored value other than AllPropertiesView (including none) starts in category
            // view.
            IsCategoryView = !string.Equals(_appSettings.GetValue<string>(PropertyInspectorViewType), AllPropertiesView, StringComparison.OrdinalIgnoreCase);

            TypeSelectionPopupOpenChanged = new DelegateCommand<object>(OnTypeSelectionPopupOpenChanged);

            _applicationService = uiServiceProvider.Resolve<IApplicationService>();
        }

        /// <summary>
        /// Gets the unique identifier of the tool.
        /// </summary>
        /// <value>
        /// The identifier of the tool.
        /// </value>
        public override string Id => ToolViewType.ToString();

        /// <summary>
        /// Gets the type of the tool view.
        /// </summary>
        /// <value>
        /// The type of the tool view.
        /// </value>
        public override GlobalView ToolViewType => GlobalView.PropertyInspector;

        /// <summary>
        /// Gets the display name of the tool.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText(LocalizationFileName, "TAB_PROPERTYINSPECTOR_TITLE");

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            PreferredLocation = ToolPaneLocation.Right;
        }

        /// <summary>
        /// Occurs when column resize is requested.
        /// </summary>
        public event EventHandler RequestColumnResize;

        #region View properties

        /// <summary>
        /// Gets or sets the name of the primary object.
        /// </summary>
        /// <value>
        /// The name of the primary object.
        /// </value>
        public string Name
        {
            get => _primaryPropertyInfo?.Name;
#pragma warning disable VSTHRD100 // Avoid async void methods
            // The setter starts an async save and does not wait for it. Validation failure or a
            // failed save re-raises Name so that the bound text reverts.
            set => SetNameAsync(value);
#pragma warning restore VSTHRD100 // Avoid async void methods
        }

        /// <summary>
        /// Gets the type of the primary object.
        /// </summary>
        /// <value>
        /// The type of the primary object.
        /// </value>
        //workaround: there are cases -like CN mode- where the selected object type does not reflect the environment settings
        public string Type => _selectedObjects?.Count != 1
            ? _primaryPropertyInfo?.Type                                                       //there is a multi-selection and all types are identical
            : Coerce(GetOptions().TypeNameToDisplay, PrimaryPropertyInfo.GetDisplayType(_selectedObjects[0])); //use TypeNameToShow if not null, empty nor whitespace; otherwise use object type

        /// <summary>
        /// Gets or sets the description of the primary object.
        /// </summary>
        /// <value>
        /// The description of the primary object.
        /// </value>
        public string Description
        {
            get => _primaryPropertyInfo?.Description;
            set
            {
                // Description changes need a selection. Unlike Name, they apply to every selected
                // object.
                if (_selectedObjects == null || _selectedObjects.Count == 0)
                {
                    return;
                }

                if (_primaryPropertyInfo == null)
                {
                    return;
                }

                if (_primaryPropertyInfo.Description == value)
                {
                    return;
                }

                // The cached description is updated before the patch runs, and it is not rolled
                // back if the patch fails.
                _primaryPropertyInfo.Description = value;

                var patchParameters = ApplyPatchParams.Create(_selectedObjects, DescriptionProperty, value);
                // The patch runs without being awaited.
                AppContextProvider.CurrentContext.ApplyPatchAsync(patchParameters);
            }
        }

        /// <summary>
        /// Indicates whether Name property is shown in the name and description area.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance shows name property; otherwise, <c>false</c>.
        /// </value>
        public bool ShowNameProperty => GetOptions().ShowNameProperty;

        /// <summary>
        /// Indicates whether Description property is shown in the name and description area.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance shows description; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDescriptionProperty => GetOptions().ShowDescriptionProperty;

        /// <summary>
        /// Indicates whether Type property is shown in the name and description area.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance shows Type property; otherwise, <c>false</c>.
        /// </value>
        public bool ShowTypeProperty => GetOptions().ShowTypeProperty;

        /// <summary>
        /// Indicates whether Name property is enabled for editing in the name and description area.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has enabled name property; otherwise, <c>false</c>.
        /// </value>
        public bool IsNamePropertyEnabled => _selectedObjects?.Count == 1 && GetOptions().IsNamePropertyEditable;

        /// <summary>
        /// Indicates whether Description property is enabled for editing in the name and description area.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has enabled description property; otherwise, <c>false</c>.
        /// </value>
        public bool IsDescriptionPropertyEnabled => GetOptions().IsDescriptionPropertyEditable;

        /// <summary>
        /// Gets the property selection not supported message.
        /// </summary>
        /// <value>
        /// The property selection not supported message.
        /// </value>
        public string PropertySelectionNotSupportedMessage => GetPropertySelectionNotSupportedMessage();

        /// <summary>
        /// Gets the property selection not supported message.
        /// </summary>
        /// <returns></returns>
        private string GetPropertySelectionNotSupportedMessage()
        {
            // Multi-selection errors take priority over the general not-supported message.
            switch (GetOptions().MultiSelectErrorState)
            {
                case MultiSelectErrorState.MultiSelectionNotAllowed:
                    return LocalizationProvider.GetLocalizedText(LocalizationFileName, "MULTI_SELECTION_NOT_ALLOWED");
                case MultiSelectErrorState.MultiSelectionCountLimitExceeded:
                    // The limit placeholder is formatted with MultiSelectLimit (1000).
                    return string.Format(CultureInfo.CurrentCulture, LocalizationProvider.GetLocalizedText(LocalizationFileName, "MULTI_SELECTION_LIMIT_EXCEEDED"), MultiSelectLimit);
            }

            // Returns an empty message when properties can be configured, so the view can hide it.
            return CanConfigureProperties ? string.Empty : LocalizationProvider.GetLocalizedText(LocalizationFileName, "TBL_NOT_SUPPORTED_MESSAGE");
        }

        /// <summary>
        /// Gets the name error level.
        /// </summary>
        /// <value>
        /// The name error level.
        /// </value>
        public ErrorLevel NameErrorLevel
        {
            get => _nameErrorLevel;
            private set => SetProperty(ref _nameErrorLevel, value);
        }

        /// <summary>
        /// Indicates whether the Cut and Copy context menu items are shown for the Name property.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance shows cut, copy commands; otherwise, <c>false</c>.
        /// </value>
        public bool CanCutCopyName => GetOptions().CanCutCopyName;

        /// <summary>
        /// Gets or sets a value indicating whether [show name and description the area].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show name and description area]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPropertyDescriptionArea => GetOptions().ShowPropertyDescriptionArea;

        /// <summary>
        /// Gets the toggle favorite command.
        /// </summary>
        /// <value>
        /// The toggle favorite command.
        /// </value>
        public ICommand ToggleFavoriteCommand { get; }

        /// <summary>
        /// Gets the toggle category view command.
        /// </summary>
        /// <value>
        /// The toggle category view command.
        /// </value>
        public ICommand ToggleCategoryViewCommand { get; }


        /// <summary>
        /// Gets the expand all properties command.
        /// </summary>
        /// <value>
        /// The expand all properties command.
        /// </value>
        public ICommand ExpandAllPropertiesCommand { get; }

        /// <summary>
        /// Gets the toggle expansion command.
        /// </summary>
        /// <value>
        /// The toggle expansion command.
        /// </value>
        public ICommand ToggleExpansionCommand { get; }

        /// <summary>
        /// Gets the collapse all properties command.
        /// </summary>
        /// <value>
        /// The collapse all properties command.
        /// </value>
        public ICommand CollapseAllPropertiesCommand { get; }

        /// <summary>
        /// Indicates whether selected object/s are properly configured and properties can be edited.
        /// </summary>
        /// <value>
        ///   <c>true</c> if properties can be edited; otherwise, <c>false</c>.
        /// </value>
        public bool CanConfigureProperties
        {
            get => _canConfigureProperties;

            private set
            {
                // Extra notifications are raised only on an actual change, because both dependent
                // getters read CanConfigureProperties.
                if (!SetProperty(ref _canConfigureProperties, value))
                {
                    return;
                }

                // raise extra change notifications
                OnPropertyChanged(nameof(IsSearchMatchFound));
                OnPropertyChanged(nameof(HasProperties));
            }
        }

        /// <summary>
        /// Indicates whether selected object/s have any properties which can be shown irrespective of filtering mechanismm.
        /// </summary>
        public bool HasProperties
        {
            // The raw flag is masked by CanConfigureProperties, so a stale _hasProperties never
            // shows editors for an unsupported selection.
            get => CanConfigureProperties && _hasProperties;

            private set => SetProperty(ref _hasProperties, value);
        }

        /// <summary>
        /// Indicates whether multiple objects are selected and no common properties exist in the selection.
        /// It is used to determine whether a message is shown to tell the user of this case.
        /// </summary>
        public bool HasNoCommonProperties => _selectedObjects is { Count: > 1 } && !HasProperties;

        /// <summary>
        /// Gets or sets the text used to search the property editors.
        /// </summary>
        /// <value>
        /// The search text.
        /// </value>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (!SetProperty(ref _searchText, value))
                {
                    return;
                }

                // Search rebuilds the tabs (only the search-results tab while text is present) and
                // refreshes the filter.
                Search();
                // Category view is only supported without search text, so it must be re-read on
                // every change.
                OnPropertyChanged(nameof(IsCategoryViewSupported));
            }
        }

        /// <summary>
        /// Indicates whether a match is found for the specified search text within the property editors.
        /// </summary>
        public bool IsSearchMatchFound
        {
            // "No match" is reported only while properties can be configured and a search is
            // active. Otherwise this is always true.
            get => !CanConfigureProperties || string.IsNullOrEmpty(SearchText) || _isSearchMatchFound;

            private set => SetProperty(ref _isSearchMatchFound, value);
        }

        /// <summary>
        /// Gets the property editors view. Views are used to apply cross-cutting concerns, such as filtering, 
        /// sorting, grouping, and navigation concerns, in a standard way when binding multiple views to the same 
        /// underlying collection. Regardless of the data types in the underlying collection, a consistent experience 
        /// for filtering, sorting, grouping, and navigation can be offered.
        /// </summary>
        /// <value>
        /// The property editors view.
        /// </value>
        public ICollectionView PropertyEditorCollectionView => CanConfigureProperties && _collectionViewSource.Source != null ? _collectionViewSource.View : default;

        /// <summary>
        /// Indicates whether the toolbar is shown in Property Inspector.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is toolbar visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsToolbarVisible => GetOptions().ShowToolbar;

        /// <summary>
        /// Indicates whether the properties section is shown in Property Inspector.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is properties section visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPropertiesSectionVisible => GetOptions().ShowPropertiesSection && HasProperties;

        /// <summary>
        /// Indicates whether Property Inspector should be read-only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly => GetOptions().ShowPropertiesInReadOnlyMode;

        /// <summary>
        /// Gets the localization provider.
        /// </summary>
        /// <value>
        /// The localization provider.
        /// </value>
        public ILocalizationTextProvider LocalizationProvider => AppContextProvider.SelectionContext.PropertyDisplayOptions.PropertyNameLocalizationTextProvider ?? LocalizationTextProvider.Default;

        /// <summary>
        /// Gets the store information.
        /// </summary>
        /// <value>
        /// The store information.
        /// </value>
        public StoreInfo StoreInfo
        {
            get => _storeInfo;
            private set => SetProperty(ref _storeInfo, value);
        }

        /// <summary>
        /// Gets the screen unique identifier for the object being edited. If the screen does
        /// not apply to the selected object then placeholder value <seealso cref="M:Guid.Empty"/>
        /// is used.
        /// </summary>
        public Guid ScreenUniqueId
        {
            // Guid.Empty stands in for "no screen", matching how IsSameScreen treats Guid.Empty as
            // null.
            get => _screenUniqueId ?? Guid.Empty;
            private set => SetProperty(ref _screenUniqueId, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property description is expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is property description expanded]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPropertyDescriptionExpanded
        {
            get => _isDescriptionAreaExpanded;

            set => SetProperty(ref _isDescriptionAreaExpanded, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether property editors are shown grouped by category view or simple flat view..
        /// </summary>
        /// <value>
        /// <c>true</c> if category view; otherwise, <c>false</c>.
        /// </value>
        public bool IsCategoryView
        {
            // A search forces flat view without losing the stored preference, which comes back
            // once the search is cleared.
            get => _isCategoryView && IsCategoryViewSupported;

            private set => SetProperty(ref _isCategoryView, value);
        }

        /// <summary>
        /// Gets a value indicating whether category view is supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is category view supported]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCategoryViewSupported => string.IsNullOrEmpty(SearchText);

        /// <summary>
        /// Gets a value indicating whether current selected object type is configured for favorites or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if the object can receive favorites; otherwise, <c>false</c>.
        /// </value>
        public bool CanConfigureFavorites
        {
            get => _canConfigureFavorites;
            private set => SetProperty(ref _canConfigureFavorites, value);
        }

        /// <summary>
        /// Gets the collection of tabs for filtering property editors.
        /// </summary>
        /// <value>
        /// The tabs.
        /// </value>
        public IList<TabInfo> Tabs
        {
            get => _tabs;
            private set => SetProperty(ref _tabs, value);
        }

        /// <summary>
        /// Gets or sets the selected tab.
        /// </summary>
        /// <value>
        /// The selected tab.
        /// </value>
        public TabInfo SelectedPrimaryTab
        {
            get => _selectedPrimaryTab;
            set
            {
                // No work is done when the same tab is re-selected.
                if (!SetProperty(ref _selectedPrimaryTab, value))
                {
                    return;
                }

                // while tabs are being set, the caller updates the secondary tab and the view itself
                if (_applyingTabFilter)
                {
                    return;
                }

                // The backing field is assigned directly, so the secondary setter does not refresh
                // a second time. One RefreshView below covers both tabs.
                _selectedSecondaryTab = (value as FirstLevelTabInfo)?.Children.FirstOrDefault();
                OnPropertyChanged(nameof(SelectedSecondaryTab));

                RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the selected sub tab.
        /// </summary>
        /// <value>
        /// The selected sub tab.
        /// </value>
        public SecondLevelTabInfo SelectedSecondaryTab
        {
            get => _selectedSecondaryTab;
            set
            {
                if (SetProperty(ref _selectedSecondaryTab, value) && !_applyingTabFilter)
                {
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Gets the selected property description key. 
        /// </summary>
        /// <value>
        /// The selected property description key.
        /// </value>
        /// <remarks>This is the key used to localize the <see cref="PropertyEditorContext.Description"/> 
        /// using <see cref="PropertyNameLocalizationTextProvider"/>.</remarks>
        public string SelectedPropertyDescriptionKey
        {
            get
            {
                // A null key means no description. An alternative key replaces it only in the
                // IsPelteTro environment and only when it is not empty.
                var key = _selectedEditor?.Context.DescriptionLocalizationKey;
                if (key == null)
                {
                    return null;
                }

                // if alt. key exists, then use the alt. key instead
                if (_appEnvService.IsPelteTro && !string.IsNullOrEmpty(_selectedEditor.Context.AltDescriptionLocalizationKey))
                {
                    key = _selectedEditor.Context.AltDescriptionLocalizationKey;
                }

                // Empty keys are turned into null, so the view treats them like a missing
                // description.
                return string.IsNullOrEmpty(key) ? null : key;
            }
        }

        /// <summary>
        /// Gets or sets the selected property inspector item.
        /// </summary>
        /// <value>
        /// The selected property inspector item.
        /// </value>
        public PropertyEditorItem SelectedEditor
        {
            get => _selectedEditor;
            set
            {
                if (!SetProperty(ref _selectedEditor, value))
                {
                    return;
                }

                // The description key comes from the selected editor, so it changes with it.
                OnPropertyChanged(nameof(SelectedPropertyDescriptionKey));
            }
        }

        /// <summary>
        /// Gets or sets position of the scrollbar.
        /// </summary>
        /// <value>
        /// The position of the scroller.
        /// </value>
        public Point ScrollPosition
        {
            get => _scrollPosition;
            set => SetProperty(ref _scrollPosition, value);
        }

        #endregion View properties

        /// <summary>
        /// Raises all the property changes.
        /// </summary>
        private void RaisePropertyChanges()
        {
            // properties from options
            OnPropertyChanged(nameof(ShowNameProperty));
            OnPropertyChanged(nameof(ShowDescriptionProperty));
            OnPropertyChanged(nameof(ShowTypeProperty));
            OnPropertyChanged(nameof(ShowPropertyDescriptionArea));

            OnPropertyChanged(nameof(IsSearchMatchFound));
            OnPropertyChanged(nameof(PropertyEditorCollectionView));

            OnPropertyChanged(nameof(IsReadOnly));
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Type));
            OnPropertyChanged(nameof(Description));
            OnPropertyChanged(nameof(IsNamePropertyEnabled));
            OnPropertyChanged(nameof(IsDescriptionPropertyEnabled));
            OnPropertyChanged(nameof(CanCutCopyName));
            OnPropertyChanged(nameof(CanConfigureProperties));
            OnPropertyChanged(nameof(CanConfigureFavorites));
            OnPropertyChanged(nameof(IsToolbarVisible));
            OnPropertyChanged(nameof(IsPropertiesSectionVisible));
            OnPropertyChanged(nameof(ScreenUniqueId));
            OnPropertyChanged(nameof(StoreInfo));

            OnPropertyChanged(nameof(Tabs));
            OnPropertyChanged(nameof(SelectedPrimaryTab));
            OnPropertyChanged(nameof(SelectedSecondaryTab));

            OnPropertyChanged(nameof(SearchText));

            OnPropertyChanged(nameof(HasProperties));
            OnPropertyChanged(nameof(HasNoCommonProperties));
            OnPropertyChanged(nameof(PropertySelectionNotSupportedMessage));

            // Command CanExecute states depend on the values raised above.
            PropertyItemCommands.InvalidateCommands();
        }

        /// <summary>
        /// Resets the Property Inspector to its default state and attaches system event handlers.
        /// </summary>
        private void Reset(bool raiseChanges)
        {
            // State must be saved before the fields below are cleared, because SaveState reads the
            // editors, tabs and scroll position.
            SaveState();

            // Detaching the listener first stops NotifyBegin/CompleteChanges from applying changes
            // to the selection being torn down.
            AppContextProvider.CurrentContext.SetCurrentPropertyChangeListener(null); // this will avoid updating object properties

            _isChangeInProgress = false;

            // A pending navigation would otherwise select an editor from the discarded collection.
            if (_navigationOperation?.Status == DispatcherOperationStatus.Pending)
            {
                _navigationOperation.Abort();
            }

            lock (_changesToProcess)
            {
                _changesToProcess.Clear();
            }

            // Backing fields are cleared directly, without notifications. Callers raise all
            // changes at once through raiseChanges or RaisePropertyChanges.
            _collectionViewSource.Source = null;

            _propertyEditorsInfo = null;
            _navigationOperation = null;
            _selectedObjects = null;
            _primaryPropertyInfo = null;
            _tabs = null;

            // ObjectModified is subscribed again only after a new selection is fully built
            // (FinalizeProcessingSelection).
            _eventManager.Unsubscribe<ObjectModifiedEventArgs>(OnObjectModified);

            _canConfigureProperties = false;
            _selectedPrimaryTab = null;
            _selectedSecondaryTab = null;
            _storeInfo = null;
            _screenUniqueId = null;
            _customPropertyEditorInfoProvider = null;
            _hasProperties = false;

            if (raiseChanges)
            {
                RaisePropertyChanges();
            }
        }

        /// <summary>
        /// Sets the name of the object.
        /// </summary>
        /// <param name="newName">The new name.</param>
#pragma warning disable VSTHRD100 // Avoid async void methods
        private async Task SetNameAsync(string newName)
#pragma warning restore VSTHRD100 // Avoid async void methods
        {
            // make copy of the selected objects in case of changeover by AppContext
            var selectedObjects = _selectedObjects;

            if (_primaryPropertyInfo == null)
            {
                return;
            }

            if (selectedObjects?.Count != 1)
            {
                return;
            }

            if (_primaryPropertyInfo.Name == newName)
            {
                return;
            }

            // An invalid name is rejected locally. Raising Name makes the binding read back the
            // unchanged cached name.
            if (!IsValidName(selectedObjects[0], newName))
            {
                OnPropertyChanged(nameof(Name));
                return;
            }

            // make a copy of the current name to rollback in case applypatch fails to save it.
            var oldName = _primaryPropertyInfo.Name;

            // This is an optimistic update. The new name shows at once and is reverted below only
            // if the patch fails.
            _primaryPropertyInfo.Name = newName;
            OnPropertyChanged(nameof(Name));

            var patchParameters = ApplyPatchParams.Create(selectedObjects, NameProperty, newName);
            var nameSaved = await AppContextProvider.CurrentContext.ApplyPatchAsync(patchParameters).ConfigureAwait(true);

            // check if objects are the same as their current state and the name is saved
            if (nameSaved || !IsSameObjects(selectedObjects) || _primaryPropertyInfo == null)
            {
                return;
            }

            //rollback to old name
            _primaryPropertyInfo.Name = oldName;
            OnPropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Called when object selection changed.
        /// </summary>
        /// <param name="arg">The argument.</param>
        private void OnObjectSelectionChanged(SelectionContextChangedEventArgs arg)
        {
            RefreshSelection(arg.ForceRefresh, AppContextProvider.SelectionContext.PropertyFullNameToNavigate);
        }

        /// <summary>
        /// Refreshes the current selection.
        /// </summary>
        /// <param name="forceRefresh">if set to <c>true</c> [force refresh].</param>
        /// <param name="propertyNameToNavigate">The property name to navigate.</param>
        private void RefreshSelection(bool forceRefresh, string propertyNameToNavigate)
        {
            var selectedObjects = AppContextProvider.CurrentContext.SelectionContext.SelectedObjects;

            // When the same objects are selected again, no rebuild happens. Only a pending
            // navigation request is served.
            if (!forceRefresh && IsSameObjects(selectedObjects))
            {
                if (propertyNameToNavigate?.Length > 0)
                {
                    PrepareTabsForNavigation(propertyNameToNavigate);
                    RefreshView();
                    NavigateToProperty(propertyNameToNavigate);
                }

                return;
            }

            // This runs synchronously on the dispatcher so that queued changes from the old
            // selection are dropped before the delayed rebuild starts.
            _selectionInvoker.Dispatcher.Invoke(() =>
            {
                _isChangeInProgress = false;

                lock (_changesToProcess)
                {
                    _changesToProcess.Clear();
                }
            });

            var storeInfo = AppContextProvider.CurrentContext.CurrentStoreInfo;
            var screenId = AppContextProvider.CurrentContext.CurrentScreenId;

            // No rebuild happens without an open store. The previous view stays until a later
            // event resets it.
            if (storeInfo == null || !IsStoreOpened())
            {
                return;
            }

#pragma warning disable VSTHRD100 // Avoid async void methods
            // Delaying by DelayInMs (300 ms) merges rapid selection changes. Only the last change
            // within the window rebuilds the inspector.
            _selectionInvoker.Dispatcher.InvokeAsync(() => _selectionInvoker.InvokeDelayed(() => UpdateSelectionAsync(storeInfo, screenId, propertyNameToNavigate)));
#pragma warning restore VSTHRD100 // Avoid async void methods
        }

        /// <summary>
        /// Updates the selection asynchronously.
        /// </summary>
        private async Task UpdateSelectionAsync(StoreInfo storeInfo, Guid? screenId, string propertyNameToNavigate)
        {
            var showProgress = false;
            try
            {
                // Serializes selection rebuilds with ApplyChangesAsync, so editors are never
                // replaced by both at once.
                await _semaphoreSlim.WaitAsync().ConfigureAwait(true);

                Reset(false);
                _storeInfo = AppContextProvider.CurrentContext.CurrentStoreInfo;
                // Guid.Empty is stored as null, the "no screen" form used by IsSameScreen.
                _screenUniqueId = AppContextProvider.CurrentContext.CurrentScreenId == Guid.Empty ? null : AppContextProvider.CurrentContext.CurrentScreenId;

                if (_storeInfo == null || AppContextProvider.CurrentEditor == null)
                {
                    RaisePropertyChanges();
                    return;
                }

                // by the time we reached this point, store, screen may have been changed
                if (!IsStoreOpened() || !IsSameStore(storeInfo) || !IsSameScreen(screenId))
                {
                    RaisePropertyChanges();
                    return;
                }

                var objectsToSelect = await GetUpdatedSelectedObjectsAsync().ConfigureAwait(true);
                // An empty selection ends with the inspector reset, because Reset(false) already
                // ran above.
                if (objectsToSelect.Count == 0)
                {
                    RaisePropertyChanges();
                    return;
                }

                showProgress = ShouldShowProgress(objectsToSelect);
                if (showProgress)
                {
                    StartProgressBar();
                }

                _customPropertyEditorInfoProvider = AppContextProvider.CurrentEditor.GetPropertyEditorProvider();

                _selectedObjects = objectsToSelect;
                _primaryPropertyInfo = PrimaryPropertyInfo.Create(objectsToSelect);
                // This is set before building, because LocalizationProvider and option getters
                // used during the build read the current context.
                _canConfigureProperties = true;
                HasMultipleTypes = _primaryPropertyInfo.AllTypes.Count > 1;

                await UpdateLanguageTextsAsync(objectsToSelect, storeInfo);

                var builtView = await BuildPropertyEditorsAsync(objectsToSelect, _storeInfo, screenId);
                _propertyEditorsInfo = builtView;

                // The inspector is registered as the change listener only after editors exist, so
                // change notifications never reach a half-built view.
                AppContextProvider.CurrentContext.SetCurrentPropertyChangeListener(this);

                // Uses the same threshold (5) as the Favorites tab, so toggling favorites is only
                // enabled when that tab can appear.
                _canConfigureFavorites = _propertyEditorsInfo.VisiblePropertyCount >= MinCountForFavorites;
                _hasProperties = _propertyEditorsInfo.PropertyEditors.Count > 0;

                // set the favorites on the loaded property editors
                _favoriteHelper.SetInitialFavorites(_selectedObjects, _propertyEditorsInfo.PropertyEditors);

                FinalizeProcessingSelection(objectsToSelect, propertyNameToNavigate);
            }
            catch
            {
                // Any failure while building leaves the inspector empty instead of partly built.
                Reset(true);
            }
            finally
            {
                // Released before EndProgressBar, so a waiting change can run even if ending the
                // progress bar throws.
                _semaphoreSlim.Release();

                if (showProgress)
                {
                    EndProgressBar();
                }
            }
        }

        /// <summary>
        /// Indicates whether progress bar should show.
        /// </summary>
        private static bool ShouldShowProgress(IList<PropertyObject> objectsToSelect)
        {
            // Progress is shown only for large selections (50 or more) whose first object is a
            // Role. Other types build without it.
            return objectsToSelect.Count >= MinCountToShowProgress && objectsToSelect[0].Type == ObjectType.Role;
        }

        /// <summary>
        /// Refreshes the inspector after selection changed.
        /// </summary>
        /// <param name="selectedObjects">The property objects.</param>
        /// <param name="propertyNameToNavigate">The property name to navigate.</param>
        private void FinalizeProcessingSelection(IList<PropertyObject> selectedObjects, string propertyNameToNavigate)
        {
            var state = SetupViewOnSelection(selectedObjects, propertyNameToNavigate);

            if (propertyNameToNavigate?.Length > 0)
            {
                // Runs again after SetupViewOnSelection to make sure the navigated property's tab
                // wins over any restored tab.
                PrepareTabsForNavigation(propertyNameToNavigate);
            }

            RaisePropertyChanges();

            // Unsubscribing first keeps a single subscription when a selection is rebuilt without
            // a Reset in between.
            _eventManager.Unsubscribe<ObjectModifiedEventArgs>(OnObjectModified);
            _eventManager.Subscribe<ObjectModifiedEventArgs>(OnObjectModified);

            if (propertyNameToNavigate?.Length > 0)
            {
                NavigateToProperty(propertyNameToNavigate);
            }
            else if (state != null)
            {
                // Scrolling is restored only when not navigating, because navigation brings its
                // own editor into view.
                ScrollToPosition(state.ScrollPosition);
            }
        }

        /// <summary>
        /// Prepares the tabs for navigation.
        /// </summary>
        /// <param name="propertyFullName">Full name of the property.</param>
        private void PrepareTabsForNavigation(string propertyFullName)
        {
            var applyingTabFilter = _applyingTabFilter;

            try
            {
                _applyingTabFilter = true;

                // The tabs are rebuilt here, so the selection below always refers to the current
                // tab instances.
                SetTabs();

                if (IsCategoryView)
                {
                    if (_selectedObjects == null || _selectedObjects.Count == 0)
                    {
                        return;
                    }

                    if (Tabs == null)
                    {
                        return;
                    }

                    var firstObject = _selectedObjects.First();
                    // The category comes from the property definition of the first object's type,
                    // so the tab can be chosen before an editor is looked up.
                    var propertyDefinition = _propertyDefinitionStore.GetPropertyDefinition(firstObject.Type, firstObject.SubType, propertyFullName);

                    var (firstLevelCategory, secondLevelCategory) = GetCategory(propertyDefinition);

                    // Falls back to the first tab when the property's category has no tab.
                    SelectedPrimaryTab =
                        Tabs.OfType<FirstLevelTabInfo>()
                            .FirstOrDefault(t => t.Category == firstLevelCategory) ??
                        Tabs.FirstOrDefault();

                    // Falls back to the first child when no secondary tab matches the property's
                    // second-level category.
                    SelectedSecondaryTab =
                        (SelectedPrimaryTab as FirstLevelTabInfo)?.Children
                        .FirstOrDefault(t => t.Category == secondLevelCategory)
                        ?? (SelectedPrimaryTab as FirstLevelTabInfo)?.Children.FirstOrDefault();
                }
                else
                {
                    SelectedPrimaryTab = Tabs?.FirstOrDefault();
                }
            }
            finally
            {
                _applyingTabFilter = applyingTabFilter;
            }
        }

        /// <summary>
        /// Scrolls to position.
        /// </summary>
        /// <param name="position">The position.</param>
        private void ScrollToPosition(Point position)
        {
            // Posted at Loaded priority so that the position is applied after the rebuilt list has
            // been laid out.
            _selectionInvoker.Dispatcher.InvokeAsync(() => ScrollPosition = position, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Navigates the user to the property matching the given full name.
        /// </summary>
        /// <param name="propertyFullName">Full name of the property.</param>
        private void NavigateToProperty(string propertyFullName)
        {
            // Only the latest navigation request is honoured.
            if (_navigationOperation?.Status == DispatcherOperationStatus.Pending)
            {
                _navigationOperation.Abort();
            }

            if (_propertyEditorsInfo == null)
            {
                return;
            }

            PropertyEditorItem editor = null;

            string propertyName = null;
            // Walks the dotted full name prefix by prefix and keeps the deepest editor that
            // exists. If the exact property has no editor, its nearest existing ancestor is
            // selected.
            foreach (var currentName in propertyFullName.EnumeratePropertyNames())
            {
                propertyName = propertyName == null ? currentName : propertyName.AppendPropertyName(currentName);

                if (_propertyEditorsInfo.PropertyEditors.TryGetValue(propertyName, out var currentEditor))
                {
                    editor = currentEditor;
                }
            }

            if (editor == null)
            {
                return;
            }

            // Parents must be expanded, or the filter would hide the target editor.
            var parentsExpanded = ExpandParents(editor);

            if (parentsExpanded)
            {
                RefreshView();
            }

            _navigationOperation = _selectionInvoker.Dispatcher.InvokeAsync(() =>
            {
                // Clearing first makes the setter raise a change even when the same editor is
                // already selected, so the view scrolls to it again.
                SelectedEditor = null;
                SelectedEditor = editor;
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Expands the parents of the editor.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <returns><c>true</c> if a parent was expanded, <c>false</c> otherwise.</returns>
        private static bool ExpandParents(PropertyEditorItem editor)
        {
            var parent = editor.Parent;

            var parentsExpanded = false;

            while (parent != null)
            {
                if (!parent.IsExpanded)
                {
                    parentsExpanded = true;
                    parent.IsExpanded = true;
                }

                parent = parent.Parent;
            }

            return parentsExpanded;
        }

        /// <summary>
        /// Gets the updated versions of the currently selected objects.
        /// </summary>
        /// <returns>Collection of objects.</returns>
        private async Task<IList<PropertyObject>> GetUpdatedSelectedObjectsAsync()
        {
            var currentSelectedObjects = AppContextProvider.SelectionContext.SelectedObjects;

            // An empty selection, or no active editor, returns the context's list without
            // refreshing.
            if (currentSelectedObjects.Count == 0 || AppContextProvider.CurrentEditor == null)
            {
                return currentSelectedObjects;
            }

            // A screen change makes the current objects invalid for this inspector, so no objects
            // are returned.
            if (!IsSameScreen(AppContextProvider.CurrentContext.CurrentScreenId))
            {
                return Array.Empty<PropertyObject>();
            }

            var currentScreenId = _screenUniqueId; //same as currentSelectedObjects[0].ScreenId
            var currentObjectIds = currentSelectedObjects.Select(p => CreateObjectInfo(p, currentScreenId)).ToList();
            // The objects are reloaded from the editor so that property values reflect the latest
            // state, not the snapshot in the selection context.
            var updatedSelection = await AppContextProvider.CurrentEditor.GetPropertyObjectsAsync(currentObjectIds);

            return updatedSelection;
        }

        /// <summary>
        /// Creates an object info for the specified property object.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="screenId">The screen identifier.</param>
        /// <returns>The object information.</returns>
        private static ObjectInfo CreateObjectInfo(PropertyObject propertyObject, Guid? screenId)
        {
            // Objects without a screen are identified without a screen id.
            return screenId == null
                ? new ObjectInfo(propertyObject.Type, propertyObject.SubType, propertyObject.UniqueId)
                : new ObjectInfo(propertyObject.Type, propertyObject.SubType, propertyObject.UniqueId, screenId.Value);
        }

        /// <summary>
        /// Called when application language has been changed.
        /// </summary>
        /// <param name="e">The <see cref="SelectedLanguageChangedArgs"/> instance containing the event data.</param>
        private async void OnLanguageTableChanged(SelectedLanguageChangedArgs e)
        {
            if (StoreInfo == null || _selectedObjects == null)
            {
                return;
            }

            // Skips the refresh when no editors are loaded.
            if (!(_propertyEditorsInfo?.PropertyEditors.Count > 0))
            {
                return;
            }

            // The inner task is returned by InvokeAsync. Awaiting the operation does not wait for
            // UpdateLanguageBindingsAsync itself to finish.
            await _refreshInvoker.Dispatcher.InvokeAsync(() => UpdateLanguageBindingsAsync(), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Updates the language bindings. This method updates only the language texts, doesn't update values for other 
        /// types of bindings.
        /// </summary>
        private async Task UpdateLanguageBindingsAsync()
        {
            // Snapshots are taken so that a selection change during the await cannot mix old
            // bindings with new editors.
            var propertyEditors = _propertyEditorsInfo?.PropertyEditors;
            var selectedObjects = _selectedObjects;

            if (StoreInfo == null || selectedObjects == null || propertyEditors == null)
            {
                return;
            }

            var textBindings = await UpdateLanguageTextsAsync(selectedObjects, StoreInfo);

            foreach (var binding in textBindings)
            {
                if (propertyEditors.TryGetValue(binding.BindingTarget.PropertyFullName, out var editor))
                {
                    UpdateLanguageTextBinding(editor, binding);
                }
            }
        }

        /// <summary>
        /// Updates the language binding text for the specified editor. This method updates only language text binding text. 
        /// It ignores if the editor is not for language binding or if there are no binding text.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="binding">The binding.</param>
        private static void UpdateLanguageTextBinding(PropertyEditorItem editor, Binding binding)
        {
            if (!(editor.Context.Value is BindingValue { BindingType: BindingType.LanguageTextBinding } languageValue))
            {
                return;
            }

            // if this Property Editor has no previous binding entry, it means the binding comes from a static property, which means 
            // it has the exact same value as for other langauges. Updating the binding text is needless in this case, so we return.
            if (string.IsNullOrEmpty(languageValue.BindingText))
            {
                return;
            }

            languageValue.BindingText = binding.BindingText;
            editor.RefreshValue();
        }

        /// <summary>
        /// Updates the language binding texts of the specified editor with language from the given store.
        /// </summary>
        /// <returns>The collection of binding information.</returns>
        /// <param name="propertyObjects">The property objects.</param>
        /// <param name="storeInfo">The store information.</param>
        private Task<IList<Binding>> UpdateLanguageTextsAsync(IEnumerable<PropertyObject> propertyObjects, StoreInfo storeInfo)
        {
            // ToDictionary throws on duplicate UniqueIds, so the selection is expected to hold
            // each object once.
            var objectIdMap = propertyObjects.ToDictionary(po => po.UniqueId);
            var serviceClientFactory = UiServiceProvider.Resolve<IServiceClientFactory>();
            return LanguageBindingUpdateHelper.UpdateBindingLanguageTextsAsync(t => objectIdMap.ContainsKey(t.ObjectId), id => objectIdMap.GetValueOrDefault(id), serviceClientFactory, storeInfo);
        }

        /// <summary>
        /// Builds property inspector using property inspector information provider.
        /// </summary>
        /// <param name="propertyObjects">The property objects.</param>
        /// <param name="storeInfo">The store information.</param>
        /// <param name="screenId">The screen identifier.</param>
        /// <returns><see cref="PropertyEditorViewInfo"/>.</returns>
        private async Task<PropertyEditorViewInfo> BuildPropertyEditorsAsync(IList<PropertyObject> propertyObjects, StoreInfo storeInfo, Guid? screenId)
        {
            var editorViewInfo = new PropertyEditorViewInfo();
            var context = new PropertyEditorContext(propertyObjects, storeInfo, screenId, LocalizationProvider)
            {
                CustomEditorProvider = _customPropertyEditorInfoProvider
            };

            var builderResult = await _propertyEditorBuilder.BuildAsync(context).ConfigureAwait(true);

            // The builder returns a tree. It is flattened here so that every nested editor is
            // indexed by full name and counted.
            foreach (var propertyEditor in builderResult.PropertyEditorItems
                .EnumerateHierarchy(propertyEditor => propertyEditor.GetChildren()))
            {
                editorViewInfo.PropertyEditors.Add(propertyEditor);
                PrepareViewInfo(editorViewInfo, propertyEditor);
            }

            // This also updates NameErrorLevel as a side effect of every build.
            SetNameErrorLevel(propertyObjects, builderResult.ValidationModels);

            return editorViewInfo;
        }

        /// <summary>
        /// Sets the name error level.
        /// </summary>
        /// <param name="propertyObjects">The property objects.</param>
        /// <param name="validationModels">The validation models.</param>
        private void SetNameErrorLevel(IList<PropertyObject> propertyObjects, ObjectValidationModelCollection validationModels)
        {
            // Name errors are only shown for a single selection. Otherwise the level is reset to
            // 0.
            if (propertyObjects.Count != 1 || validationModels == null)
            {
                NameErrorLevel = 0;
                return;
            }

            var selectedObject = propertyObjects[0];
            var errorModels = validationModels.TryGetValue(selectedObject.UniqueId, out var models) ? models : null;
            var nameErrors = errorModels?[NameProperty];

            NameErrorLevel = PropertyItemValidationHelper.GetErrorLevelIndicator(nameErrors);
        }

        /// <summary>
        /// Adds the property item and its hierarchy after checking its category.
        /// </summary>
        /// <param name="editorViewInfo">The property editor view information.</param>
        /// <param name="propertyItem">The property item.</param>
        private static void PrepareViewInfo(PropertyEditorViewInfo editorViewInfo, PropertyEditorItem propertyItem)
        {
            if (CanShowPropertyItem(propertyItem))
            {
                editorViewInfo.VisiblePropertyCount++;
            }

            PrepareTabInfo(editorViewInfo, propertyItem);
        }


        /// <summary>
        /// Prepares the tab information collection.
        /// </summary>
        /// <param name="editorViewInfo">The editor view information.</param>
        /// <param name="propertyItem">The property item.</param>
        private static void PrepareTabInfo(PropertyEditorViewInfo editorViewInfo, PropertyEditorItem propertyItem)
        {
            if (propertyItem.SupportedBindingTypes.Count > 0)
            {
                editorViewInfo.HasBindableProperties = true;
            }

            // Items without a first-level category create no tab. They still count toward bindings
            // and visible properties above.
            if (propertyItem.FirstLevelCategory == 0)
            {
                return;
            }

            // Hidden items, or items with a hidden ancestor, never create a tab. Otherwise a tab
            // could show nothing.
            if (!CanShowPropertyItemAndParent(propertyItem))
            {
                return;
            }

            var firstLevelTabInfo = editorViewInfo.GetOrAddTab(propertyItem.FirstLevelCategory);

            if (propertyItem.SecondLevelCategory == 0)
            {
                return;
            }

            firstLevelTabInfo.TryAdd(propertyItem.SecondLevelCategory);
        }

        
        /// <summary>
        /// Starts the progress bar.
        /// </summary>
        private void StartProgressBar()
        {
            var selectionInProgress = LocalizationProvider.GetLocalizedText(LocalizationFileName, "SELECTION_IN_PROGRESS");
            _applicationService.ProgressService.StartProgress(selectionInProgress, string.Empty, true, false, false);
        }

        /// <summary>
        /// Ends the progress bar.
        /// </summary>
        private void EndProgressBar()
        {
            _applicationService.ProgressService.EndProgress();
        }

        /// <summary>
        /// Indicates whether the specified name value is valid.
        /// </summary>
        /// <param name="selectedObject">The selected object.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the specified name is valid; otherwise, <c>false</c>.</returns>
        private static bool IsValidName(PropertyObject selectedObject, string value)
        {
            return !NameValidationHelper.ValidateName(selectedObject.Type, value).Any();
        }

        /// <summary>
        /// Notifies that the application is applying changes with the given change information.
        /// </summary>
        /// <param name="propertyChangeInfo">The property change information.</param>
        public void NotifyBeginChanges(PropertyChangeInfo propertyChangeInfo)
        {
            // From now until NotifyCompleteChangesAsync, ObjectModified events are queued instead
            // of applied one by one.
            _isChangeInProgress = true;

            lock (_changesToProcess)
            {
                _changesToProcess.Clear();
            }
        }

        /// <summary>
        /// Determines whether change can be handled by the inspector.
        /// </summary>
        /// <param name="propertyChangeInfo">The property change information.</param>
        /// <returns><c>true</c> if the change is applicable to the current selection; otherwise, <c>false</c>.</returns>
        private bool IsChangeValid(PropertyChangeInfo propertyChangeInfo)
        {
            var selectedObjectIds = _selectedObjects?.Select(o => o.UniqueId).ToHashedSet();
            if (selectedObjectIds == null)
            {
                return false;
            }

            return IsSameStore(propertyChangeInfo.StoreInfo) &&
                   IsSameScreen(propertyChangeInfo.ScreenUniqueId) &&
                   propertyChangeInfo.ObjectUniqueIds.Count == selectedObjectIds.Count &&
                   propertyChangeInfo.ObjectUniqueIds.All(selectedObjectIds.Contains);
        }

        /// <summary>
        /// Notifies that the application has applied changes with the given change information.
        /// </summary>
        /// <param name="propertyChangeInfo">The property change information.</param>
        public Task NotifyCompleteChangesAsync(PropertyChangeInfo propertyChangeInfo)
        {
            _isChangeInProgress = false;

            IList<ObjectModifiedEventArgs> changesToProcess;

            lock (_changesToProcess)
            {
                // The queue is copied inside the lock so that events arriving after this point
                // start a new batch.
                changesToProcess = _changesToProcess.ToList();
                _changesToProcess.Clear();
            }

            if (propertyChangeInfo == null)
            {
                // The queued events are dropped when no change information is given.
                return Task.CompletedTask;
            }

            return !IsChangeValid(propertyChangeInfo) ? Task.CompletedTask : ApplyChangesAsync(changesToProcess, propertyChangeInfo);
        }

        /// <summary>
        /// Waits for the background operations to complete.
        /// </summary>
        private static async Task WaitForBackgroundOperations()
        {
            // Yields until Background-priority work has run, so pending UI updates render before
            // the changes are applied.
            await Dispatcher.CurrentDispatcher.InvokeAsync(() => { }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Called when [object modified].
        /// </summary>
        /// <param name="e">The arg.</param>
        private async void OnObjectModified(ObjectModifiedEventArgs e)
        {
            // Cheap filter before dispatching. Events from another store, another screen or
            // another object type are ignored.
            if (!IsSameTypeModified(e))
            {
                return;
            }

            // dispose objects (e.g. strings) if the store is no longer opened.
            if (!IsStoreOpened())
            {
                return;
            }

            // queue the changes if
            // 1. Property editor is in a state of change (because for string editor, the change can be in one object editor id)
            // 2. modifications for multiple objects are being applied at the moment, one after the other
            // 3. changes are being processed
            if (QueueChanges(e))
            {
                return;
            }

            await _refreshInvoker.Dispatcher.InvokeAsync(async () =>
            {
                if (!IsStoreOpened())
                {
                    return;
                }

                // wait for 300 ms for all changes to arrive
                await _refreshInvoker.InvokeDelayed(async () =>
                {
                    if (!IsStoreOpened())
                    {
                        return;
                    }

                    // Rechecked because the selection may have changed during the delay.
                    if (!IsSameTypeModified(e))
                    {
                        return;
                    }

                    if (QueueChanges(e))
                    {
                        return;
                    }

                    // apply changes from the queue
                    await ApplyChangesAsync(new[] { e }, null);
                });
            });
        }

        /// <summary>
        /// Indicates whether the generic object property collections are the same or not.
        /// </summary>
        /// <param name="propertyObjects">The property collection.</param>
        /// <returns><c>true</c> if the objects are same; otherwise, <c>false</c>.</returns>
        private bool IsSameObjects(IList<PropertyObject> propertyObjects)
        {
            if (_selectedObjects == null && propertyObjects == null)
            {
                return true;
            }

            // The counts are compared before the null check, so null and an empty list count as
            // the same.
            if ((_selectedObjects?.Count ?? 0) != (propertyObjects?.Count ?? 0))
            {
                return false;
            }

            if (_selectedObjects == null || propertyObjects == null)
            {
                return false;
            }

            // Compares the objects in order. The same objects in a different order count as
            // different.
            return _selectedObjects.SequenceEqual(propertyObjects);
        }

        /// <summary>
        /// Indicates whether the specified object with the given store information should
        /// be processed for properties updating.
        /// </summary>
        /// <param name="e">The event.</param>
        /// <returns>True if the object is same as the object edited <c>false</c> otherwise.</returns>
        private bool IsSameTypeModified(ObjectModifiedEventArgs e)
        {
            if (!IsSameStore(e.StoreInfo))
            {
                return false;
            }

            if (!IsSameScreen(e.ScreenUniqueId))
            {
                return false;
            }

            // Only the first selected object's type is checked. A modification of another type in
            // a mixed selection is ignored here.
            var selectedObject = GetSelectedObject();

            return selectedObject != null && e.ObjectTypes.Contains(selectedObject.Type);
        }

        /// <summary>
        /// Determines whether this is the same screen.
        /// </summary>
        /// <param name="screenId">The screen identifier.</param>
        /// <returns><c>true</c> if this is the same screen; otherwise, <c>false</c>.</returns>
        private bool IsSameScreen(Guid? screenId)
        {
            // if value is Guid.Empty, consider it as null
            if (screenId == null || screenId == Guid.Empty)
            {
                // Normalised so that Guid.Empty and null both mean "no screen", matching how
                // _screenUniqueId is stored.
                screenId = null;
            }

            // if one of them is not null, both of them should be equal
            return _screenUniqueId == screenId;
        }

        /// <summary>
        /// Determines whether store information is that of the currently opened store.
        /// </summary>
        /// <param name="storeInfo">The store information.</param>
        /// <returns><c>true</c> if this is the same store; otherwise, <c>false</c>.</returns>
        private bool IsSameStore(StoreInfo storeInfo)
        {
            // False when no store is loaded, or when the given store is null.
            return _storeInfo != null && _storeInfo.StoreType == storeInfo?.StoreType && _storeInfo.StoreId == storeInfo.StoreId;
        }

        /// <summary>
        /// Indicates whether the store (in which the selected objects exist) is opened.
        /// </summary>
        /// <returns>True if store is opened; false otherwise.</returns>
        private bool IsStoreOpened()
        {
            var storeInfo = AppContextProvider.CurrentContext.CurrentStoreInfo;
            // Checks the store that is current in the application context, not the one cached in
            // _storeInfo.
            return storeInfo != null && _appEnvService.IsStoreOpened(storeInfo);
        }


        /// <summary>
        /// Queues the changes to be processed after the current object operation completes and returns true if we are in such a case.
        /// </summary>
        /// <param name="e">The changes.</param>
        /// <returns>True if one or more changes are pending for processing.</returns>
        private bool QueueChanges(ObjectModifiedEventArgs e)
        {
            // With no change in progress, the event is handled directly and is not queued.
            if (!_isChangeInProgress)
            {
                return false;
            }

            lock (_changesToProcess)
            {
                _changesToProcess.Add(e);
            }

            return true;
        }

        /// <summary>
        /// Processes the changes.
        /// </summary>
        /// <param name="changesToProcess">The changes to process.</param>
        /// <param name="propertyChangeInfo">The property change information.</param>
        private async Task ApplyChangesAsync(IList<ObjectModifiedEventArgs> changesToProcess, PropertyChangeInfo propertyChangeInfo)
        {
            try
            {
                // make sure that you dont lock the UI while process the results...otherwise
                // the UI has no chance to update
                await WaitForBackgroundOperations().ConfigureAwait(true);

                // Waits for any selection rebuild to finish before touching editors.
                await _semaphoreSlim.WaitAsync().ConfigureAwait(true);

                if (_storeInfo == null)
                {
                    return;
                }

                if (!IsStoreOpened())
                {
                    return;
                }

                // An empty batch changes nothing. This is checked after the semaphore, so the
                // finally block still releases it.
                if (changesToProcess.Count == 0)
                {
                    return;
                }

                var freshObjects = await GetUpdatedSelectedObjectsAsync().ConfigureAwait(true);

                if (freshObjects == null || freshObjects.Count == 0)
                {
                    return;
                }

                // The fresh objects replace the selection, so later patches and favorites use
                // current object instances.
                _selectedObjects = freshObjects;

                // process the changes
                await ApplyChangesCoreAsync(changesToProcess, freshObjects, propertyChangeInfo).ConfigureAwait(true);
            }
            catch
            {
                // A failed update resets the inspector instead of leaving stale editors.
                Reset(true);
            }
            finally
            {
                // Editor values may have changed, so command states are re-evaluated on every
                // exit.
                PropertyItemCommands.InvalidateCommands();
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Refreshes the name from the primary Property information model.
        /// </summary>
        /// <param name="primaryPropertyInfo">The primary property information.</param>
        private void RefreshName(PrimaryPropertyInfo primaryPropertyInfo)
        {
            if (_primaryPropertyInfo == null)
            {
                return;
            }

            if (primaryPropertyInfo.Name == _primaryPropertyInfo.Name)
            {
                return;
            }

            _primaryPropertyInfo.Name = primaryPropertyInfo.Name;
            // NameProperty equals "Name", the bound property, so this raises the Name change.
            OnPropertyChanged(new PropertyChangedEventArgs(NameProperty));
        }

        /// <summary>
        /// Refreshes the description from the specified Property information model.
        /// </summary>
        /// <param name="primaryPropertyInfo">The primary property information.</param>
        private void RefreshDescription(PrimaryPropertyInfo primaryPropertyInfo)
        {
            if (_primaryPropertyInfo == null)
            {
                return;
            }

            if (primaryPropertyInfo.Description == _primaryPropertyInfo.Description)
            {
                return;
            }

            _primaryPropertyInfo.Description = primaryPropertyInfo.Description;
            // DescriptionProperty equals "Description", which matches the bound property.
            OnPropertyChanged(new PropertyChangedEventArgs(DescriptionProperty));
        }

        /// <summary>
        /// Applies the changes to the property inspector view model.
        /// </summary>
        /// <param name="changesToProcess">The changes to process.</param>
        /// <param name="propertyObjects">The property objects.</param>
        /// <param name="propertyChangeInfo">The property change information.</param>
        private async Task ApplyChangesCoreAsync(IList<ObjectModifiedEventArgs> changesToProcess, IList<PropertyObject> propertyObjects, PropertyChangeInfo propertyChangeInfo)
        {
            // process in case any changes are there for the object ids
            if (_storeInfo != null)
            {
                var (hasNameChange, hasDescriptionChange, hasPropertyChange) = GetChangeInfo(changesToProcess, propertyObjects);

                if (hasNameChange || hasDescriptionChange || hasPropertyChange)
                {
                    var screenId = AppContextProvider.CurrentContext.CurrentScreenId;

                    // make sure objects are same as contexts are same
                    if (IsSameScreen(screenId))
                    {
                        // Created once at most and shared between the name and description
                        // refreshes.
                        PrimaryPropertyInfo primaryPropertyInfo = null;

                        if (hasNameChange)
                        {
                            primaryPropertyInfo = PrimaryPropertyInfo.Create(propertyObjects);
                            RefreshName(primaryPropertyInfo);

                            // Name validation is only re-read for a single selection, matching
                            // SetNameErrorLevel.
                            if (propertyObjects.Count == 1)
                            {
                                var validationModels = await _validationDataProvider.GetValidationDataByObjectIdAsync(propertyObjects[0].UniqueId, _storeInfo);
                                var errorModels = validationModels?[NameProperty];
                                NameErrorLevel = PropertyItemValidationHelper.GetErrorLevelIndicator(errorModels);
                            }
                        }

                        if (hasDescriptionChange)
                        {
                            primaryPropertyInfo ??= PrimaryPropertyInfo.Create(propertyObjects);
                            RefreshDescription(primaryPropertyInfo);
                        }

                        if (hasPropertyChange)
                        {
                            var propertyEditorViewInfo = _propertyEditorsInfo;
                            if (propertyEditorViewInfo == null)
                            {
                                return;
                            }

                            OnPropertyChanged(nameof(Type));

                            // update the language texts and obtain brand new property editors to compare their changes
                            await UpdateLanguageTextsAsync(propertyObjects, _storeInfo).ConfigureAwait(true);
                            // A complete new editor set is built and compared with the current
                            // one, instead of patching editors in place.
                            var newPropertyEditorViewInfo = await BuildPropertyEditorsAsync(propertyObjects, _storeInfo, screenId);

                            // An explicit edit, or a change in editor count or visible count,
                            // replaces everything. Index-wise comparison needs equal counts.
                            if (propertyChangeInfo?.ChangeType == PropertyChangeType.Edit
                                || propertyEditorViewInfo.PropertyEditors.Count != newPropertyEditorViewInfo.PropertyEditors.Count
                                || propertyEditorViewInfo.VisiblePropertyCount != newPropertyEditorViewInfo.VisiblePropertyCount)
                            {
                                ReplaceEditors(propertyEditorViewInfo, newPropertyEditorViewInfo);
                                // ReplaceEditors already rebuilt the view, so the Binding tab
                                // check is skipped.
                                return;
                            }
                            else if (!RefreshOnlyDifferentItems(propertyEditorViewInfo, newPropertyEditorViewInfo))
                            {
                                // A name or visibility difference at any index means the trees
                                // differ, so the editors are replaced. Items copied before the
                                // difference stay updated in the discarded set.
                                ReplaceEditors(propertyEditorViewInfo, newPropertyEditorViewInfo);
                            }
                            else
                            {
                                // keep the tabs which have been created when we know a list has been refreshed
                                newPropertyEditorViewInfo.CopyTabsFrom(propertyEditorViewInfo);
                            }

                            CheckAndUpdateBindingsTab();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks and updates bindings tab (if active).
        /// </summary>
        private void CheckAndUpdateBindingsTab()
        {
            if (PropertyEditorCollectionView == null)
            {
                return;
            }

            if (SelectedPrimaryTab?.TabType != PropertyTabType.Binding)
            {
                return;
            }

            // Compares what is shown with what the filter would show now. Binding values may have
            // changed in place without a refresh.
            var viewItemCount = PropertyEditorCollectionView.OfType<object>().Count();
            var viewSourceItemCount = PropertyEditorCollectionView.SourceCollection.OfType<object>().Count(FilterFunction);

            // when the count of bindings shown in the ui does not match
            // the count of bindings computed from source collection we
            // need to refresh the bindings collection.
            if (viewItemCount != viewSourceItemCount)
            {
                PropertyEditorCollectionView?.Refresh();
            }
        }

        /// <summary>
        /// Replaces the editors.
        /// </summary>
        /// <param name="currentPropertyEditorsInfo">The current property editors information.</param>
        /// <param name="newPropertyEditorsInfo">The new property editors information.</param>
        private void ReplaceEditors(PropertyEditorViewInfo currentPropertyEditorsInfo, PropertyEditorViewInfo newPropertyEditorsInfo)
        {
            // The selection is kept by full name, because the new set holds new editor instances.
            var selectedEditorFullName = SelectedEditor?.FullName;

            // transfer IsExpanded value
            UpdateExpansionStatus(currentPropertyEditorsInfo.PropertyEditors, newPropertyEditorsInfo.PropertyEditors);

            // set the favorites on the property editors. We need to do this whenever the objects are refreshed.
            if (_selectedObjects?.Count > 0)
            {
                _favoriteHelper.SetInitialFavorites(_selectedObjects, newPropertyEditorsInfo.PropertyEditors);
            }

            _propertyEditorsInfo = newPropertyEditorsInfo;

            // if tabs were updated, property changed must have fired, 
            // otherwise, copy the tabs
            if (!UpdateTabs(currentPropertyEditorsInfo, newPropertyEditorsInfo))
            {
                // When the categories are unchanged, the old tab objects are kept so that the
                // selected tabs still belong to Tabs.
                newPropertyEditorsInfo.CopyTabsFrom(currentPropertyEditorsInfo);
            }

            // Assigning a new source creates a new view, so the filter must be attached again.
            _collectionViewSource.Source = _propertyEditorsInfo.PropertyEditors;
            _collectionViewSource.View.Filter = FilterFunction;

            RaisePropertyChanges();

            if (selectedEditorFullName != null && _propertyEditorsInfo.PropertyEditors.TryGetValue(selectedEditorFullName, out var editor))
            {
                if (editor != null)
                {
                    SelectedEditor = editor;
                }
            }
        }

        /// <summary>
        /// Updates tabs in Property inspector if properties are replaced.
        /// </summary>
        /// <param name="currentPropertyEditorsInfo">The current property editor information.</param>
        /// <param name="newPropertyEditorsInfo">The new property editor information.</param>
        /// <returns>True if tabs were updated.</returns>
        private bool UpdateTabs(PropertyEditorViewInfo currentPropertyEditorsInfo, PropertyEditorViewInfo newPropertyEditorsInfo)
        {
            if (Tabs == null)
            {
                // tabs are not created yet, nothing to update
                return false;
            }

            var selectedPrimaryTab = SelectedPrimaryTab;
            if (selectedPrimaryTab == null)
            {
                return false;
            }

            var selectedSecondaryTab = SelectedSecondaryTab;
            // SelectMany over the sorted tab list gives a stable order, so SequenceEqual detects
            // any added or removed category.
            var setOfCategories = currentPropertyEditorsInfo.Tabs.SelectMany(GetCategories);

            var hasBindingTab = Tabs.Any(t => t.TabType == PropertyTabType.Binding);

            var newSetOfCategories = newPropertyEditorsInfo.Tabs.SelectMany(GetCategories);

            // Tabs stay as they are when the categories and the presence of the Binding tab are
            // both unchanged.
            if (setOfCategories.SequenceEqual(newSetOfCategories) && hasBindingTab == newPropertyEditorsInfo.HasBindableProperties)
            {
                return false;
            }

            // SetTabs selects the first tab. The previous selection captured above is restored
            // next.
            SetTabs();

            var applyingTabFilter = _applyingTabFilter;

            try
            {
                _applyingTabFilter = true;

                // try preserving the state of first level tab
                if (selectedPrimaryTab is FirstLevelTabInfo firstLevelTabInfo)
                {
                    SelectedPrimaryTab =
                        Tabs.OfType<FirstLevelTabInfo>()
                            .FirstOrDefault(t => t.Category == firstLevelTabInfo.Category) ??
                        Tabs.First(); // get all tab always
                }
                else
                {
                    SelectedPrimaryTab =
                        Tabs.FirstOrDefault(t => t.TabType == selectedPrimaryTab.TabType) ??
                        Tabs.First(); // get all tab always
                }

                // try preserving the state of second level tab 
                SelectedSecondaryTab = selectedSecondaryTab != null
                    ? (SelectedPrimaryTab as FirstLevelTabInfo)?.Children.FirstOrDefault(t => t.Category == selectedSecondaryTab.Category)
                    : (SelectedPrimaryTab as FirstLevelTabInfo)?.Children.FirstOrDefault();
            }
            finally
            {
                _applyingTabFilter = applyingTabFilter;
            }

            return true;
        }

        /// <summary>
        /// Gets the first and second level categories of the specified first level tab and its children.
        /// </summary>
        /// <param name="firstLevelTabInfo">The first level tab information.</param>
        /// <returns>The collection of first and second level categories.</returns>
        private static IEnumerable<(FirstLevelCategory FirstCategory, SecondLevelCategory SecondCategory)> GetCategories(FirstLevelTabInfo firstLevelTabInfo)
        {
            // The first-level category is also returned with None, so a tab without children still
            // takes part in the comparison.
            yield return (firstLevelTabInfo.Category, SecondLevelCategory.None);
            foreach (var secondLevelTabInfo in firstLevelTabInfo.Children)
            {
                yield return (firstLevelTabInfo.Category, secondLevelTabInfo.Category);
            }
        }

        /// <summary>
        /// Updates the expansion status.
        /// </summary>
        /// <param name="currentEditors">The current editors.</param>
        /// <param name="newEditors">The new editors.</param>
        private static void UpdateExpansionStatus(FlatPropertyEditorItemCollection currentEditors, FlatPropertyEditorItemCollection newEditors)
        {
            foreach (var newItem in newEditors)
            {
                // Editors absent from the old set keep the expansion state the builder gave them.
                if (currentEditors.TryGetValue(newItem.FullName, out var oldItem))
                {
                    newItem.IsExpanded = oldItem.IsExpanded;
                }
            }
        }

        /// <summary>
        /// Refreshes the items which has changed. In this solution display name of the Property Editor was key
        /// for checking the difference, after assigning the new to the old.
        /// </summary>
        /// <param name="currentPropertyEditorsInfo">The current property editor information.</param>
        /// <param name="newPropertyEditorsInfo">The new property editor information.</param>
        /// <returns>True if the difference found and it has been changed assigned; false otherwise.</returns>
        private static bool RefreshOnlyDifferentItems(PropertyEditorViewInfo currentPropertyEditorsInfo, PropertyEditorViewInfo newPropertyEditorsInfo)
        {
            // do a fast comparison manually using indices
            var oldEditors = currentPropertyEditorsInfo.PropertyEditors;
            var newEditors = newPropertyEditorsInfo.PropertyEditors;
            // Callers guarantee equal counts before calling. A different count would go out of
            // range here.
            var count = oldEditors.Count;
            for (var i = 0; i < count; i++)
            {
                var oldEditor = oldEditors[i];
                var newEditor = newEditors[i];
                var isNewItemVisible = CanShowPropertyItem(newEditor);
                var isOldItemVisible = CanShowPropertyItem(oldEditor);
                if (isNewItemVisible != isOldItemVisible)
                {
                    return false;
                }

                if (newEditor.FullName != oldEditor.FullName || newEditor.DisplayName != oldEditor.DisplayName)
                {
                    return false;
                }

                // Values are copied into the old instances, so the view keeps its items and the
                // user's scroll and focus.
                oldEditors[i].CopyPropertiesFrom(newEditors[i]);
            }

            return true;
        }

        /// <summary>
        /// Checks the contents and determines what tasks need to be performed.
        /// </summary>
        /// <param name="changesToProcess">The changes to process.</param>
        /// <param name="propertyObjects">The property objects.</param>
        private (bool HasNameChange, bool HasDescriptionChange, bool HasPropertiesChange) GetChangeInfo(IList<ObjectModifiedEventArgs> changesToProcess, IList<PropertyObject> propertyObjects)
        {
            var hasNameChange = false;
            var hasDescriptionChange = false;
            var hasPropertyChange = false;

            var objectIds = propertyObjects.Select(p => p.UniqueId).ToHashedSet();

            foreach (var changeInfo in changesToProcess)
            {
                // Events from another store or screen are ignored even when they were queued.
                if (IsSameStore(changeInfo.StoreInfo) && IsSameScreen(changeInfo.ScreenUniqueId))
                {
                    if (HasNameChange(changeInfo, objectIds))
                    {
                        hasNameChange = true;
                    }

                    var (hasAnyDescriptionChange, hasAnyPropertyChange) = HasAnyPropertyChange(changeInfo, objectIds);

                    if (hasAnyDescriptionChange)
                    {
                        hasDescriptionChange = true;
                    }

                    if (hasAnyPropertyChange)
                    {
                        hasPropertyChange = true;
                    }
                }
            }

            return (hasNameChange, hasDescriptionChange, hasPropertyChange);
        }

        /// <summary>
        /// Indicates whether an object related name change was made or not.
        /// </summary>
        /// <param name="changeInfo">The change information.</param>
        /// <param name="objectIds">The object ids.</param>
        /// <returns>true if name change is in the specified change information; otherwise, <c>false</c>.</returns>
        private static bool HasNameChange(ObjectModifiedEventArgs changeInfo, ICollection<Guid> objectIds)
        {
            var nameChanges = changeInfo.ChangeInfo.GetChanges(ChangeType.Name);

            if (nameChanges == null)
            {
                return false;
            }

            // Only changes to objects in the current selection count.
            return nameChanges.Any(c => objectIds.Contains(c.ObjectId));
        }

        /// <summary>
        /// Indicates whether an object related property change was made or not.
        /// </summary>
        /// <param name="changeInfo">The change information.</param>
        /// <param name="objectIds">The object ids.</param>
        private static (bool HasDescriptionChange, bool HasPropertyChange) HasAnyPropertyChange(ObjectModifiedEventArgs changeInfo, ICollection<Guid> objectIds)
        {
            var propertyChanges = changeInfo.ChangeInfo.GetChanges(ChangeType.AnyProperty);

            var hasDescriptionChange = false;
            var hasPropertyChange = false;

            if (propertyChanges != null)
            {
                foreach (var propertyChange in propertyChanges.Where(c => objectIds.Contains(c.ObjectId)))
                {
                    // A change that includes Description is counted only as a description change,
                    // even if it lists other properties too.
                    if (propertyChange.PropertyFullNames.Contains(DescriptionProperty))
                    {
                        hasDescriptionChange = true;
                    }
                    else
                    {
                        hasPropertyChange = true;
                    }

                    if (hasDescriptionChange && hasPropertyChange)
                    {
                        break;
                    }
                }
            }

            // if no property change, check for whether a type was updated, then property change is needed
            if (!hasPropertyChange)
            {
                // A subtype change alters the available properties, so it forces an editor
                // rebuild.
                hasPropertyChange |= changeInfo.ChangeInfo.GetChanges(ChangeType.Subtype)?.Any(c => objectIds.Contains(c.ObjectId)) == true;
            }

            return (hasDescriptionChange, hasPropertyChange);
        }

        /// <summary>
        /// Returns the first non-empty, non-null value, or null if all are empty.
        /// </summary>
        /// <param name="args">The values to check.</param>
        /// <returns>The first non-empty, non-null value, or null if all are empty</returns>
        private static string Coerce(params string[] args) => args.FirstOrDefault(s => !string.IsNullOrEmpty(s));

        /// <summary>
        /// Gets the first property object from the selection context.
        /// </summary>
        /// <returns>The property object.</returns>
        private static PropertyObject GetSelectedObject() => AppContextProvider.SelectionContext.GetSelectedObject();

        /// <summary>
        /// Gets the property inspector view options from the selection context.
        /// </summary>
        /// <returns>PropertyDisplayOptions.</returns>
        private static PropertyDisplayOptions GetOptions() => AppContextProvider.SelectionContext.PropertyDisplayOptions;

        /// <summary>
        /// Called when the application language has been changed.
        /// In this method we will re-format the values of the property editors.
        /// Property editor items will format their text values by applying
        /// the applicaton's current language setting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments</param>
        private async void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            (LocalizationProvider as ICustomLocalizationTextProvider)?.NotifyCultureChange();

            // Culture-dependent formatting and error texts are rebuilt before the view refresh
            // below.
            await RefreshEditorsOnLanguageChange();

            if (!string.IsNullOrEmpty(SearchText))
            {
                // Display names are localized, so search matches may change with the language.
                RefreshView();
            }

            OnPropertyChanged(nameof(PropertySelectionNotSupportedMessage));

            // Localized texts change width, so the view is asked to resize its columns.
            OnRequestColumnResize();
        }

        /// <summary>
        /// Called when request column resize.
        /// </summary>
        private void OnRequestColumnResize()
        {
            RequestColumnResize?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes property inspector value editors on language change.
        /// </summary>
        private async Task RefreshEditorsOnLanguageChange()
        {
            // make a copy of the current editors and objects
            var propertyEditorsInfo = _propertyEditorsInfo;
            if (propertyEditorsInfo == null)
            {
                return;
            }

            var selectedObjects = _selectedObjects;
            if (selectedObjects == null || selectedObjects.Count == 0 || _storeInfo == null)
            {
                return;
            }

            var errors = await GetSelectedObjectsErrors(selectedObjects);

            // make sure object selection has not been changed during the async operation and objects are unchanged. Otherwise, lets bail!
            var currentEditorsInfo = _propertyEditorsInfo;
            // The update is dropped if selection or editors were replaced during the await. Errors
            // for other objects must not reach new editors.
            if (currentEditorsInfo != propertyEditorsInfo || _selectedObjects != selectedObjects)
            {
                return;
            }

            // assigns error models for the loaded property editors
            currentEditorsInfo.PropertyEditors.ForEach(editor =>
            {
                editor.Context.Errors = errors;
                editor.ApplyApplicationLanguage();
            });
        }

        /// <summary>
        /// Gets validation errors from the currently selected objects.
        /// </summary>
        /// <param name="selectedObjects">Collection of objects to get validation messages from.</param>
        private Task<ObjectValidationModelCollection> GetSelectedObjectsErrors(IList<PropertyObject> selectedObjects)
        {
            var selectedIds = selectedObjects.Select(c => c.UniqueId).ToList(selectedObjects.Count);
            return _validationDataProvider.GetValidationDataByObjectIdsAsync(selectedIds, _storeInfo);
        }

        /// <summary>
        /// Called when color set changes.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void OnColorSetChanged(ColorSetChangedEventArgs obj)
        {
            await _selectionInvoker.Dispatcher.InvokeAsync(()=>
            {
                var editors = _propertyEditorsInfo;
                if (editors == null)
                {
                    // The nullable return gives both lambdas the same result type.
                    return (bool?)null;
                }

                return editors.PropertyEditors.ForEach(editor =>
                {
                    if (editor is ColorValuePropertyEditorItem { SelectedColorSelectorType: Bellero.CommonControls.ColorControls.ColorSelectorType.ColorSet } colorSetEditor)
                    {
                        colorSetEditor.RefreshValue();
                    }
                    else if (editor is BrushPropertyEditorItem brushEditors)
                    {
                        brushEditors.RefreshValue();
                    }
                    else if (editor is GradientBrushColorStopsPropertyItem gradientBrushColorEditors)
                    {
                        gradientBrushColorEditors.RefreshValue();
                    }
                });
            },DispatcherPriority.Background);
        }

        /// <summary>
        /// Called when project closed.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnProjectClosed(object obj)
        {
            Reset(true);
            // The field is cleared directly, so Search does not run on an already reset inspector.
            _searchText = null;
            OnPropertyChanged(nameof(SearchText));
        }

        /// <summary>
        /// Called when project opened.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OnProjectOpened(object obj)
        {
            IsActive = true;
        }

        /// <summary>
        /// Called when expand collapse triggred.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        private void OnExpandCollapse(PropertyEditorItem editorItem)
        {
            // Only expandable editors toggle.
            if (_propertyEditorsInfo?.PropertyEditors == null || !editorItem.CanExpand)
            {
                return;
            }

            editorItem.IsExpanded = !editorItem.IsExpanded;
            // Children appear or hide only after the filter re-runs.
            RefreshView();
        }

        /// <summary>
        /// Called when validation data changed.
        /// </summary>
        /// <param name="args">The changes.</param>
        private void OnValidationDataChanged(ValidationDataChangeEventArgs args)
        {
            // Inline validation is ignored. Only other validation changes rebuild the selection.
            if (args.IsInLineValidation)
            {
                // other editors may have inline validations, avoid refreshing the same Name property editor 
                return;
            }

            // A forced refresh rebuilds even for the same objects, so validation indicators are
            // reloaded.
            _selectionInvoker.Dispatcher.InvokeAsync(() => { RefreshSelection(true, null); });
        }

        /// <summary>
        /// Performs the search and refreshes visible property editors based on the search text.
        /// </summary>
        private void Search()
        {
            // Tabs are rebuilt first. The search-results tab replaces the category tabs while text
            // is present.
            SetTabs();

            if (_propertyEditorsInfo?.PropertyEditors == null)
            {
                return;
            }

            ExpandItemsMatchingSearchText();

            RefreshView();
        }

        #region Commands

        /// <summary>
        /// Invokes when the favorite status of the specified object is changing.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        /// <returns><c>true</c> if command is enabled. false otherwise.</returns>
        private bool CanToggleFavorite(PropertyEditorItem editorItem) => CanConfigureFavorites;

        /// <summary>
        /// Invokes when favorite status of the specified object is changed.
        /// </summary>
        /// <param name="editorItem">The editor item.</param>
        private void OnToggleFavorite(PropertyEditorItem editorItem)
        {
            var selectedObjects = _selectedObjects;
            // Toggling needs a selection and loaded editors. Favorites are stored per selection
            // through the helper.
            if (selectedObjects is not { Count: > 0 } || _propertyEditorsInfo == null)
            {
                return;
            }

            _favoriteHelper.SetFavorite(selectedObjects, editorItem, _propertyEditorsInfo.PropertyEditors, !editorItem.IsFavorite);

            // if currently active tab is favorites, refresh the view
            if (_selectedPrimaryTab?.TabType == PropertyTabType.Favorites)
            {
                RefreshView();
            }
        }

        /// <summary>
        /// Indicates whether view can be toggled.
        /// </summary>
        /// <returns><c>true</c> if view can be toggled; false otherwise.</returns>
        private bool CanToggleView() => IsCategoryViewSupported;

        /// <summary>
        /// Called when view needs to be toggled.
        /// </summary>
        private void OnToggleView()
        {
            // Uses the effective value. The command is only enabled without a search, so this
            // equals the stored flag.
            IsCategoryView = !IsCategoryView;

            SetTabs();

            RefreshView();

            // The choice is persisted, so the next start opens in the same view.
            _appSettings.SetValue(PropertyInspectorViewType, IsCategoryView ? CategoryView : AllPropertiesView);
        }

        /// <summary>
        /// Called when expanding all elements.
        /// </summary>
        private void OnExpandAll()
        {
            ToggleExpandCollapse(true);
        }

        /// <summary>
        /// Called when collapsing all elements.
        /// </summary>
        private void OnCollapseAll()
        {
            ToggleExpandCollapse(false);
        }

        /// <summary>
        /// Toggles expand/collapse command state to the given state.
        /// </summary>
        /// <param name="expand">The state.</param>
        private void ToggleExpandCollapse(bool expand)
        {
            if (_propertyEditorsInfo?.PropertyEditors == null)
            {
                return;
            }

            var doRefresh = false;

            foreach (var editorItem in _propertyEditorsInfo.PropertyEditors
                .EnumerateHierarchy(p => p.GetChildren())
                .Where(p => p.CanExpand && p.IsExpanded != expand))
            {
                editorItem.IsExpanded = expand;
                doRefresh = true;
            }

            if (doRefresh)
            {
                RefreshView();
            }
        }

        #endregion Commands

        /// <summary>
        /// Restores UI state of the specified object.
        /// </summary>
        /// <param name="selectedObjects">The selected objects.</param>
        /// <param name="propertyNameToNavigate">The property name to navigate.</param>
        /// <returns>Restored state.</returns>
        private ObjectPropertyViewState RestoreState(IList<PropertyObject> selectedObjects, string propertyNameToNavigate)
        {
            var primaryPropertyObject = selectedObjects.FirstOrDefault();

            if (_propertyEditorsInfo == null || primaryPropertyObject == null)
            {
                return null;
            }

            // get state from view state
            var typeKey = TypeKey.Create(primaryPropertyObject.Type, primaryPropertyObject.SubType);
            var state = _viewState.GetViewState(typeKey);

            // During a search the tabs stay on search results. Stored tabs are not applied.
            if (state != null && !string.IsNullOrEmpty(SearchText))
            {
                // view being refreshed, keep the tabs as is
                return state;
            }

            if (propertyNameToNavigate?.Length > 0)
            {
                // Navigation overrides the stored tabs.
                PrepareTabsForNavigation(propertyNameToNavigate);
            }
            else
            {
                RestoreTabsFromState(state);
            }

            if (state == null)
            {
                return null;
            }

            // expand the editors from saved state
            state.ExpandedProperties.ForEach(propertyFullName =>
            {
                if (_propertyEditorsInfo.PropertyEditors.TryGetValue(propertyFullName, out var editorItem))
                {
                    editorItem.IsExpanded = true;
                }
            });

            return state;
        }

        /// <summary>
        /// Restores the tabs from state.
        /// </summary>
        /// <param name="state">The state.</param>
        private void RestoreTabsFromState(ObjectPropertyViewState state)
        {
            try
            {
                // The flag is reset to false in finally, not to its earlier value, unlike SetTabs.
                _applyingTabFilter = true;

                // select favorites if no state is found
                if (state == null)
                {
                    // With no stored state, Favorites opens if any visible favorite exists.
                    // Otherwise the default first tab stays.
                    SelectFavoriteTab();
                    return;
                }

                // Tabs are matched by localization key, not by instance, because the tab objects
                // are rebuilt for each selection.
                var tab = Tabs?.FirstOrDefault(t => t.DisplayNameLocalizationKey == state.PrimaryTab);
                if (tab == null)
                {
                    // the saved tab does not exist, select favorites instead
                    SelectFavoriteTab();
                    return;
                }

                SelectedPrimaryTab = tab;

                if (tab is FirstLevelTabInfo { Children: { Count: > 0 } } firstLevelTab)
                {
                    var secondaryTab = state.SecondaryTab == null ? null : firstLevelTab.Children.FirstOrDefault(t => t.Category == state.SecondaryTab);

                    SelectedSecondaryTab = secondaryTab ?? firstLevelTab.Children.FirstOrDefault();
                }
                else
                {
                    SelectedSecondaryTab = null;
                }
            }
            finally
            {
                _applyingTabFilter = false;
            }
        }

        /// <summary>
        /// Selects the favorite tab.
        /// </summary>
        private void SelectFavoriteTab()
        {
            // The Favorites tab is not selected when it would show nothing.
            if (_propertyEditorsInfo == null || !_propertyEditorsInfo.PropertyEditors.Any(p => p.IsFavorite && CanShowPropertyItem(p)))
            {
                return;
            }

            var firstTab = Tabs?.FirstOrDefault(t => t.TabType == PropertyTabType.Favorites);
            if (firstTab != null)
            {
                SelectedPrimaryTab = firstTab;
            }
        }

        /// <summary>
        /// Saves the current state of the property inspector.
        /// </summary>
        private void SaveState()
        {
            // this means either a
            //  1. store is being closed or
            //  2. no objects are selected
            // this avoids overwriting the state with empty state
            if (_propertyEditorsInfo == null)
            {
                // An empty inspector never overwrites a saved state.
                return;
            }

            if (_selectedObjects == null)
            {
                return;
            }

            // save the state
            var state = new ObjectPropertyViewState
            {
                PrimaryTab = SelectedPrimaryTab?.DisplayNameLocalizationKey,
                SecondaryTab = SelectedSecondaryTab?.Category,
                ScrollPosition = ScrollPosition,
            };

            state.ExpandedProperties.AddRange(_propertyEditorsInfo.PropertyEditors.Where(p => p.IsExpanded).Select(p => p.FullName));
            // The same state object is shared by every type and subtype in the selection, so a
            // mixed selection writes it to all of them.
            _selectedObjects.ForEach(selectedObject => _viewState.SetViewState(TypeKey.Create(selectedObject.Type, selectedObject.SubType), state));
        }

        /// <summary>
        /// Holds the property editors and the tabs to show.
        /// </summary>
        private sealed class PropertyEditorViewInfo
        {
            /// <summary>
            /// Gets the tabs.
            /// </summary>
            /// <value>The tabs.</value>
            public IList<FirstLevelTabInfo> Tabs => _tabs.Values;

            /// <summary>
            /// Gets the property editors.
            /// </summary>
            public FlatPropertyEditorItemCollection PropertyEditors { get; } = new FlatPropertyEditorItemCollection();

            /// <summary>
            /// The tabs.
            /// </summary>
            private SortedList<FirstLevelCategory, FirstLevelTabInfo> _tabs = new SortedList<FirstLevelCategory, FirstLevelTabInfo>();

            /// <summary>
            /// Gets or sets the visible property count.
            /// </summary>
            /// <value>The visible property count.</value>
            public int VisiblePropertyCount { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="PropertyEditorViewInfo"/> has bindable properties.
            /// </summary>
            /// <value><c>true</c> if this instance has bindable properties; otherwise, <c>false</c>.</value>
            public bool HasBindableProperties { get; set; }

            /// <summary>
            /// Gets or adds tab information for each property item.
            /// </summary>
            /// <param name="category">The category.</param>
            /// <returns>The tab information.</returns>
            public FirstLevelTabInfo GetOrAddTab(FirstLevelCategory category)
            {
                if (_tabs.TryGetValue(category, out var firstLevelTabInfo))
                {
                    return firstLevelTabInfo;
                }

                firstLevelTabInfo = TabHelper.CreateFirstLevelTabInfo(category);
                // The SortedList keeps tabs ordered by category value, independent of editor
                // order.
                _tabs.Add(category, firstLevelTabInfo);
                return firstLevelTabInfo;
            }

            /// <summary>
            /// Copies the tabs from given view information.
            /// </summary>
            /// <param name="other">The property inspector view information.</param>
            /// <exception cref="ArgumentNullException"><paramref name="other"/> is <c>null</c> (<c>Nothing</c> in Visual Basic).</exception>
            public void CopyTabsFrom(PropertyEditorViewInfo other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException(nameof(other));
                }

                // The dictionary is shared, not copied, so both infos refer to the same tab
                // instances.
                _tabs = other._tabs;
            }
        }

        #region Type selection drop down
        /// <summary>
        /// Gets the type selection popup open.
        /// </summary>
        /// <value>The type selection popup open.</value>
        public ICommand TypeSelectionPopupOpenChanged { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PropertyInspectorViewModel"/> has multiple types.
        /// </summary>
        /// <value><c>true</c> if has multiple types; otherwise, <c>false</c>.</value>
        public bool HasMultipleTypes
        {
            // Stays true while the drop-down is open, so the control is not hidden after the user
            // narrows the selection to one type.
            get => _hasMultipleTypes || _isTypeDropDownOpen;

            private set => SetProperty(ref _hasMultipleTypes, value);
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        /// <value>The types.</value>
        public IList<string> AllTypes
        {
            get => _allTypes;

            private set => SetProperty(ref _allTypes, value);
        }

        /// <summary>
        /// Gets the selected types.
        /// </summary>
        /// <value>The selected types.</value>
        public IList<string> SelectedTypes => _selectedTypes;

        /// <summary>
        /// Called when open state of the type selection popup has changed.
        /// </summary>
        private void OnTypeSelectionPopupOpenChanged(object obj)
        {
            if (obj is not RoutedPropertyChangedEventArgs<bool> args)
            {
                return;
            }

            if (args.NewValue)
            {
                OnTypeSelectionPopupOpened();
                return;
            }

            OnTypeSelectionPopupClosed();
        }

        /// <summary>
        /// Called when the type selection popup opened.
        /// </summary>
        private void OnTypeSelectionPopupOpened()
        {
            _isTypeDropDownOpen = true;

            // The handler is detached before clearing, so the reset does not change the editor
            // selection.
            ClearCurrentTypeSelection();

            if (_selectedObjects == null)
            {
                AllTypes = null;
                return;
            }

            // collect types
            var collectedTypes = new HashSet<string>();
            var typeIdMap = new MultiValueDictionary<string, Guid>();
            foreach (var propertyObject in _selectedObjects)
            {
                var type = PrimaryPropertyInfo.GetDisplayType(propertyObject);
                collectedTypes.Add(type);
                typeIdMap.Add(type, propertyObject.UniqueId);
            }

            // Types are sorted for display. Every type starts selected.
            AllTypes = collectedTypes.OrderBy(t => t).ToList();
            _currentTypeIdMap = typeIdMap;

            // add to the types collection
            _selectedTypes.AddRange(AllTypes);
            // The handler is attached after the initial fill, so filling the list does not trigger
            // a reselection.
            _selectedTypes.CollectionChanged += OnSelectedTypesCollectionChanged;
        }

        /// <summary>
        /// Called when the collection of selected types has changed.
        /// </summary>
        private void OnSelectedTypesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectionBasedOnTypes();
        }

        /// <summary>
        /// Called when the type selection popup closed.
        /// </summary>
        private void OnTypeSelectionPopupClosed()
        {
            _isTypeDropDownOpen = false;
            ClearCurrentTypeSelection();
            AllTypes = null;
            _currentTypeIdMap = null;
            // HasMultipleTypes depends on the open flag, so its change must be raised.
            OnPropertyChanged(nameof(HasMultipleTypes));
        }

        /// <summary>
        /// Clears the current type selection
        /// </summary>
        private void ClearCurrentTypeSelection()
        {
            _selectedTypes.CollectionChanged -= OnSelectedTypesCollectionChanged;

            if (_selectedTypes.Count > 0)
            {
                _selectedTypes.Clear();
            }
        }

        /// <summary>
        /// Updates the selection based on the types.
        /// </summary>
        private void UpdateSelectionBasedOnTypes()
        {
            if (AppContextProvider.CurrentEditor is not ISupportSelection selector)
            {
                return;
            }

            if (_currentTypeIdMap == null)
            {
                return;
            }

            // Each remaining type brings back all its object ids. Unchecking every type selects
            // nothing.
            var selectedIds = _selectedTypes.SelectMany(t => _currentTypeIdMap[t]).ToList();
            // The resulting selection change comes back through OnObjectSelectionChanged and
            // rebuilds the inspector.
            selector.SelectObjects(selectedIds);
        }

        #endregion Type selection drop down
    }
}
