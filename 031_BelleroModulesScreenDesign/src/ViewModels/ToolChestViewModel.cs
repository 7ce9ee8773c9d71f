/*
 * Base class for tool chest panels. It loads categorized items once, off the UI thread, into a
 * category tree headed by a favorites category, filters that tree by search text, and handles
 * favorites, expand/collapse and drag start. Derived classes supply the items and drag data, and
 * may hook selection, double-click, extra filtering and a filter context. Assigning Categories or
 * SearchText, or a language change while a search is active, re-runs ApplyFiltersAsync, which sets
 * a filter on the default collection view of every level. Favorites are stored in app settings by
 * type key and mirrored as entries in the favorites category.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.ExtensionMethods.DragDrop;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using static System.Windows.Application;
using static WPFLocalizeExtension.Engine.LocalizeDictionary;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public abstract class ToolChestViewModel : ViewModelBase
    {
        /// <summary>
        /// Name of the favorites category and its key in the lookup dictionary.
        /// LoadItemsCategorized always places it first.
        /// </summary>
        protected static readonly string Favorite = "FAVORITE";
        private IList<ToolChestCategory> _categories;
        private ToolChestItemBase _selectedItem;
        private string _searchText;
        private bool _doesSearchHaveResults;
        /// <summary>
        /// Set before loading starts, so repeated refresh commands load only once, even while the
        /// first load is still running.
        /// </summary>
        private bool _isItemsLoaded;
        private readonly IAppSettings _appSettings;
        public DelegateCommand ExpandAllCommand { get; }
        public DelegateCommand CollapseAllCommand { get; }
        public DelegateCommand ClearSearchCommand { get; }
        public DelegateCommand ToggleFavoriteCommand { get; }
        public DelegateCommand ItemDoubleClickCommand { get; }

        public ToolChestItemBase SelectedItem
        {
            get => _selectedItem;
            set => this.SetProperty(ref _selectedItem, value);
        }

        public IList<ToolChestCategory> Categories
        {
            get => _categories;
            private set
            {
                // Re-filters only when the list reference actually changes.
                if (SetProperty(ref _categories, value))
                {
                    // Not awaited, so filtering completes asynchronously after the setter returns.
                    ApplyFiltersAsync();
                }
            }
        }

        public ICommand RefreshCommand { get; }
        public ICommand SelectionChangedCommand { get; }

        /// <summary>
        /// Read from app settings on every access.
        /// </summary>
        private FavoriteTypeSetting FavoriteTypeSetting => _appSettings.GetValue<FavoriteTypeSetting>(FavoriteTypeSetting.Key);

        protected abstract object CreateDragDropData(DragDropBeginEventArgs e);
        protected abstract IEnumerable<(string Key, ToolChestElementBase Value)> EnumerateItemsCategorized();

        protected ToolChestViewModel([NotNull] IUIServiceProvider uiServiceProvider)
        {
            if (uiServiceProvider is null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }

            _appSettings = uiServiceProvider.Resolve<IAppSettings>();
            // Starts true so a "no results" state isn't shown before any search.
            DoesSearchHaveResults = true;
            RefreshCommand = new DelegateCommand(_ => Refresh());
            SelectionChangedCommand = new Prism.Commands.DelegateCommand<object>(OnSelectionChanged);
            ExpandAllCommand = new DelegateCommand(ExpandAll, _ => true);
            ClearSearchCommand = new DelegateCommand(OnClearSearch, _ => true);
            CollapseAllCommand = new DelegateCommand(CollapseAll, _ => true);
            ToggleFavoriteCommand = new DelegateCommand(ToggleFavorite, _ => true);
            ItemDoubleClickCommand = new DelegateCommand(OnItemDoubleClick, _ => true);

            // Removing before adding leaves exactly one handler from this instance on the static
            // localize dictionary.
            Instance.PropertyChanged -= OnApplicationLanguageChanged;
            Instance.PropertyChanged += OnApplicationLanguageChanged;

            //Note: If a project is closed, we should reset the search setting    
            IEventManager eventManager = uiServiceProvider.Resolve<IEventManager>();
            eventManager.Subscribe<ProjectClosedEventArgs>(OnProjectClosed);
        }
        /// <summary>
        /// Any parameter that isn't a tool chest item sets SelectedItem to null before derived
        /// classes are notified.
        /// </summary>
        private void OnSelectionChanged(object parameter)
        {
            //Keep track of selected item
            SelectedItem = parameter as ToolChestItemBase;
            //Inform derived classes that the selection has changed
            OnSelectionChanged();
        }

        protected virtual void OnSelectionChanged()
        {
        }

        /// <summary>
        /// Drags always use the Copy effect. A null payload from the derived class cancels the drag
        /// silently.
        /// </summary>
        public void DoDragDrop(DragDropBeginEventArgs e)
        {
            if (e is null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            object dragDropData = CreateDragDropData(e);
            if (dragDropData is null) return;

            DragDropManager.DoDragDrop(e.Source, dragDropData, DragDropEffects.Copy);
        }

        private void OnApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matching uses localized text, so a running search is re-applied after a language
            // switch. Without a search there is nothing to re-match.
            if (!string.IsNullOrEmpty(SearchText))
            {
                ApplyFiltersAsync();
            }
        }

        /// <summary>
        /// Setting SearchText to null also re-runs the filter through the setter.
        /// </summary>
        private void OnProjectClosed(object obj)
        {
            //Suche darf sich nicht ueber Projekte hinweg fortsetzen.
            SearchText = null;
        }

        #region Search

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
                // An unchanged value doesn't trigger a re-filter.
                if (!SetProperty(ref _searchText, value))
                {
                    return;
                }

                ApplyFiltersAsync();
            }
        }

        /// <summary>
        /// The filter context (null by default) is fetched first. A null search text becomes empty,
        /// which matches every item.
        /// </summary>
        protected async Task ApplyFiltersAsync()
        {
            var filterContext = await GetFilterContextAsync();
            Search(SearchText ?? string.Empty, filterContext);
        }

        protected virtual Task<object> GetFilterContextAsync()
        {
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Before loading finishes there is nothing to filter, and DoesSearchHaveResults keeps its
        /// value.
        /// </summary>
        private void Search(string searchText, object filterContext)
        {
            if (Categories is null)
            {
                return;
            }

            DoesSearchHaveResults = Search(Categories, searchText, filterContext);
        }

        /// <summary>
        /// The filter is recursive: for a category, the filter on its view runs Search on the
        /// category's children, so the category stays visible only if at least one descendant item
        /// passes. Returns true when any item remains visible. Example: searching "gate" with VALVE
        /// &gt; Gate shows Gate, keeps VALVE visible and expands it. Clearing the search later
        /// doesn't collapse it again.
        /// </summary>
        private bool Search(IEnumerable<ToolChestItemBase> toolChestItems, string searchText, object filterContext)
        {
            // The default view is shared per collection, so the filter set here is the one the
            // bound tree uses.
            ICollectionView view = CollectionViewSource.GetDefaultView(toolChestItems);
            view.Filter = currentItem =>
            {
                if (currentItem is ToolChestCategory category)
                {
                    bool doesSearchHaveResultsPerCategory = Search(category.Children, searchText, filterContext);

                    // Note: Wenn gesucht wird und # Ergebnisse größer 0, dann expand all
                    if (!string.IsNullOrEmpty(searchText) && doesSearchHaveResultsPerCategory)
                    {
                        category.IsExpanded = true;
                    }

                    return doesSearchHaveResultsPerCategory;
                }

                // Anything that is neither a category nor a tool chest item is hidden.
                if (!(currentItem is ToolChestItemBase item))
                {
                    return false;
                }

                // An item must pass both the derived class's filter and the text match.
                return DefaultFilter(currentItem, filterContext) && IsMatchingSearchText(item, searchText);
            };

            return !view.IsEmpty;
        }

        private void OnClearSearch(object context)
        {
            // Suche zurücksetzen
            SearchText = null;
        }

        protected virtual bool DefaultFilter(object item, object filterContext)
        {
            return true;
        }

        private static bool IsMatchingSearchText(ToolChestItemBase toolChestItem, string searchText)
        {
            // An empty search matches everything. Otherwise the item's localized search term must
            // contain the text, as checked by ContainsIgnoreCase.
            return string.IsNullOrEmpty(searchText) || Localize(toolChestItem.GetSearchTerm()).ContainsIgnoreCase(searchText);
        }

        private static string Localize(string key)
        {
            // The key itself is used when there is no provider or the lookup returns null.
            return Core.Localization.LocalizationTextProvider.Default?.GetLocalizedText("Bellero.ScreenDesign.Localization", key) ?? key;
        }

        #endregion

        #region Expand and Collapse

        private void ExpandAll(object context)
        {
            // Note: invoked via dispatcher because setting of IsExpanded on an item causes incorrectly the expansion of following items
            Current.Dispatcher.InvokeAsync(() => ExpandOrCollapse(true), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void CollapseAll(object context)
        {
            // Note: invoked via dispatcher because setting of IsExpanded on an item causes incorrectly the expansion of following items
            Current.Dispatcher.InvokeAsync(() => ExpandOrCollapse(false), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void ExpandOrCollapse(bool isExpanded)
        {
            // Walks only the nested categories and sets IsExpanded on each. Items are untouched,
            // and a null Categories does nothing.
            Categories?.EnumerateHierarchy(c => c.Children.OfType<ToolChestCategory>())
                .ForEach(category => category.IsExpanded = isExpanded);
        }

        #endregion

        protected virtual void OnItemDoubleClick(object item)
        {
        }

        #region Refresh and load of items

        /// <summary>
        /// async void: the loaded flag is set before the await, and ??= assigns only if Categories
        /// is still null. The assignment then triggers filtering through the Categories setter.
        /// </summary>
        private async void Refresh()
        {
            if (_isItemsLoaded)
            {
                return;
            }

            _isItemsLoaded = true;

            // The busy scope stays open until the background load has finished and been assigned.
            using (EnterBusy())
            {
                //Note: Performed via Task.Run in order to achieve better responsiveness
                Categories ??= await Task.Run(LoadItemsCategorized);
            }
        }

        /// <summary>
        /// Runs on a worker thread through Task.Run. The result is a list headed by the favorites
        /// category, followed by root categories in the order they first appear. Each item goes
        /// into its deepest category, and favorites also get an entry under FAVORITE.
        /// </summary>
        protected virtual IList<ToolChestCategory> LoadItemsCategorized()
        {
            // Note: Folgenden Datenstukturen verstehen:
            //  - categories: Liste der Kategorien, die im RK angezeigt werden. Darin befinden sich die leaf-level toolchest items
            //  - allCategories: Wörterbuch aller Kategorien incl. zusätzlicher Knoten. Dient aus performancegrüden zum suchen von Kategorien bzw. deren Kinder. Hat gleiche Inhalt wie categories, ausser dass es pro Element einen Schlüssel mit vollem Kategoriespfad enthält. z.B.: VALVE.SHUT-OFF-VALVES key: "VALVE.SHUT-OFF-VALVE" item: ToolChestConfigurationCategory(Name: "SHUT-OFF-VALVE"

            // Note: Favorites in den Index aufnehmen
            var favoriteCategory = new ToolChestCategory(Favorite);

            // Note: Kategorien und Index anlegen
            var categories = new List<ToolChestCategory> { favoriteCategory };
            // Keyed by the dotted category path, so every level is found in one lookup.
            var allCategories = new Dictionary<string, ToolChestCategory>
            {
                { Favorite, favoriteCategory }
            };

            // Note: ersteinmal alle Elemente in die Kategorien unterbringen
            var items = EnumerateItemsCategorized();
            // Example: "Valves\Gate" then "Valves\Ball". The first creates Valves and Valves.Gate
            // and returns Valves as a new root, which is added to the list. The second finds
            // Valves, creates Valves.Ball and returns no new root.
            foreach ((string categoryFullName, ToolChestElementBase item) in items)
            {
                // Note: Prüfen, ob Kategoriebaum gleicher Toolkategorien bereits angelegt ist.
                (ToolChestCategory lastCategory, ToolChestCategory firstCategory) =
                    GetCategoryItems(allCategories, categoryFullName);

                if (firstCategory is not null)
                {
                    categories.Add(firstCategory);
                }

                // Favorite state comes from stored settings, matched by the item's type key.
                item.IsFavorite = FavoriteTypeSetting.HasFavorite(item.GetTypeKey());

                if (item.IsFavorite)
                {
                    // Resolves to the favorites category registered under the Favorite key at the
                    // start.
                    var favorite = GetCategoryItems(allCategories, Favorite).lastCategory;

                    ToolChestElementBase favoriteItem = item;
                    // A graphic item adds a separate favorite item. Any other item is added as the
                    // same instance to both categories.
                    if (item is GraphicVisualToolChestItem graphicItem)
                    {
                        favoriteItem = graphicItem.GetFavoriteItem();
                    }
                    favorite.Children.Add(favoriteItem);
                }

                // Each item always goes into its deepest category, whether or not it is a
                // favorite.
                lastCategory.Children.Add(item);
            }

            return categories;
        }

        /// <summary>
        /// Returns the deepest category for the path, plus the root category only when this call
        /// created it. The root is null when the root already existed.
        /// </summary>
        private static (ToolChestCategory lastCategory, ToolChestCategory firstCategory) GetCategoryItems(Dictionary<string, ToolChestCategory> allCategories,
            string categoryFullName)
        {
            // Levels are split on PathHelper separators but re-joined with "." for the dictionary
            // keys.
            var categoryNames = categoryFullName.Split(PathHelper.PathSeparators);
            ToolChestCategory lastCategory = null;
            ToolChestCategory firstCategory = null;

            for (int i = 0; i < categoryNames.Length; i++)
            {
                // index pro level (z.B. "", "VALVE", "VALVE.GEARBOX")
                var categoryFullNameByLevel = string.Join(".", categoryNames, 0, i + 1);

                // check: Kategorie fuer genannten level angelegt?
                if (!allCategories.TryGetValue(categoryFullNameByLevel, out ToolChestCategory category))
                {
                    // nein, zunaechst anlegen...
                    category = new ToolChestCategory(PathHelper.GetNameAndOrder(categoryNames[i]).name);
                    // Registered under the full dotted path, so equal names under different
                    // parents stay separate.
                    allCategories.Add(categoryFullNameByLevel, category);

                    // ... und als Kind der vorherigen Ebene hinzufuegen
                    lastCategory?.Children.Add(category);

                    // ... und als aktueller Knoten setzen
                    lastCategory = category;

                    // Note: die Root-level Knoten als Handle zurückgeben, damit Items dort angehängt werden können
                    if (i == 0)
                    {
                        // Only a newly created level 0 is reported, so the caller adds each root
                        // to the list once.
                        firstCategory = category;
                    }
                }
                else
                {
                    // Knoten ist bereits angelegt, als aktuellen Knoten auf die gefundene Kategorie setzen
                    lastCategory = category;
                }
            }
            return (lastCategory, firstCategory);
        }

        #endregion

        /// <summary>
        /// Marks the item as a favorite, using a separate favorite item for graphic items. It adds
        /// that entry to the favorites category if items are loaded, then stores the entry's type
        /// key in settings.
        /// </summary>
        private void AddToFavorites(ToolChestElementBase item)
        {
            item.IsFavorite = true;

            if (item is GraphicVisualToolChestItem graphicItem)
            {
                item = graphicItem.GetFavoriteItem();
                item.IsFavorite = true;
            }

            // Before loading, favorites is null and only the setting is stored.
            var favorites = Categories?.First(x => x.Name == Favorite).Children;

            if (favorites is not null)
            {
                favorites.Add(item);
                // Refreshing the root view re-runs the filters, so the new entry is filtered like
                // the others.
                CollectionViewSource.GetDefaultView(Categories).Refresh();
            }

            // For graphic items the key is taken from the favorite item rather than from the
            // original.
            FavoriteTypeSetting.Add(item.GetTypeKey());
        }

        /// <summary>
        /// Accepts either the favorite entry (its OriginalItem is set) or the original item (whose
        /// favorite item is fetched). Both get IsFavorite cleared, the entry is removed from the
        /// favorites category, and the type key is removed from settings.
        /// </summary>
        private void RemoveFromFavorites(ToolChestElementBase item)
        {
            ToolChestElementBase originalItem;
            ToolChestElementBase favoriteItem;
            if (item is GraphicVisualToolChestItem graphicItem)
            {
                if (graphicItem.OriginalItem is not null)
                {
                    originalItem = graphicItem.OriginalItem;
                    favoriteItem = graphicItem;
                }
                else
                {
                    favoriteItem = graphicItem.GetFavoriteItem();
                    originalItem = item;
                }
            }
            else
            {
                originalItem = favoriteItem = item;
            }

            var favorites = Categories?.First(x => x.Name == Favorite).Children;
            favorites?.Remove(favoriteItem);

            originalItem.IsFavorite = favoriteItem.IsFavorite = false;

            FavoriteTypeSetting.Remove(item.GetTypeKey());
        }

        private void ToggleFavorite(object obj)
        {
            // The command parameter must be a tool chest element. Its current IsFavorite value
            // decides whether it is added or removed.
            var item = (ToolChestElementBase)obj;

            if (item.IsFavorite)
            {
                RemoveFromFavorites(item);
            }
            else
            {
                AddToFavorites(item);
            }
        }
    }
}
