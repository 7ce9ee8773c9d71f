/*
 * Lets the user pick a graphic object inside a screen or content as a binding source. It shows the
 * object tree under one root as SelectableObject nodes, filters the tree by name prefix, and maps
 * the chosen node onto the base class's SelectedItem. InitializeAsyncOverride sets up
 * cross-reference mode, loads the root through IScreenDesignService and, for property bindings,
 * restores the selection from the existing binding source. Changing ScreenOrContentId or
 * SelectedScreenOption later reloads the tree without awaiting, which also replaces the selection
 * and ScreenId. Loading through cross-reference also writes the resolved id back into
 * Options.ScreenId.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Bellero.Core;
using Bellero.Core.BindingManagement;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

#endregion

namespace Bellero.Modules.ScreenDesign.ViewModels.BindingSelector
{
    public class GraphicObjectBindingSelectorViewModel : BindingSourceAndPropertySelectorViewModelBase, IMultipleScreenBindingSelector
    {
        /// <summary>
        /// Starting value of ScreenOrContentId, used until the user enters another id.
        /// </summary>
        private const int DefaultScreenId = 1;

        private IList<SelectableObject> _objects;
        private SelectableObject _selectedGraphicObject;
        private string _selectedScreenOption;
        private bool _isCrossReferenceSelected;
        private int _screenOrContentId = DefaultScreenId;

        public GraphicObjectBindingSelectorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider, serviceClientFactory)
        {
            SearchWatermark = GetWatermarkText();
        }

        public override bool IsSearchSupported => true;

        public override string SearchWatermark { get; }

        /// <summary>
        /// Names of the GraphicalSelectorScreenOption members as returned by Enum.GetNames. The
        /// first one becomes the default option, and GetCrossReferenceRootObjectAsync compares the
        /// chosen option against these names.
        /// </summary>
        public static IReadOnlyList<string> AllScreenOptions { get; } = Enum.GetNames(typeof(GraphicalSelectorScreenOption));

        public IList<SelectableObject> GraphicObjects
        {
            get => _objects;
            private set => SetProperty(ref _objects, value);
        }

        /// <summary>
        /// True only while Search installs its filters. It is set without a change notification.
        /// </summary>
        public bool IsFiltering { get; private set; }

        /// <summary>
        /// Clears IsSelected on the node held before and sets it on the new node. The base
        /// SelectedItem follows the node's wrapped object and becomes null when the value is null.
        /// </summary>
        public SelectableObject SelectedGraphicObject
        {
            get => _selectedGraphicObject;
            set
            {
                if (Equals(value, _selectedGraphicObject))
                    return;

                if (_selectedGraphicObject?.IsSelected is true)
                {
                    _selectedGraphicObject.IsSelected = false;
                }

                _selectedGraphicObject = value;

                if (_selectedGraphicObject is not null)
                {
                    _selectedGraphicObject.IsSelected = true;
                }

                SelectedItem = _selectedGraphicObject?.Object;
                OnPropertyChanged(nameof(SelectedGraphicObject));
            }
        }

        public bool IsCrossReferenceSelected
        {
            get => _isCrossReferenceSelected;
            set => SetProperty(ref _isCrossReferenceSelected, value);
        }

        public int ScreenOrContentId
        {
            get => _screenOrContentId;
            set
            {
                if (SetProperty(ref _screenOrContentId, value))
                {
                    // Runs only when SetProperty reports a real change. The reload is not awaited,
                    // so the setter returns before the new tree is loaded.
                    _ = LoadSelectedSourceObjectAsync();
                }
            }
        }

        public string SelectedScreenOption
        {
            get => _selectedScreenOption;
            set
            {
                // Same non-awaited reload as for ScreenOrContentId, so switching between screen
                // and content ids rebuilds the tree.
                if (SetProperty(ref _selectedScreenOption, value))
                {
                    _ = LoadSelectedSourceObjectAsync();
                }
            }
        }

        /// <summary>
        /// Null or empty text removes every filter. Otherwise each level's default collection view
        /// gets a filter, and a matching node found during filtering is flagged as selected.
        /// </summary>
        public override void Search(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                ClearSearch(GraphicObjects);
                return;
            }

            SelectableObject itemToSelect = null;

            try
            {
                // The finally block resets the flag, so an exception while filtering cannot leave
                // it set.
                IsFiltering = true;

                // The result saying whether anything matched is discarded; only the selection
                // candidate is used.
                _ = Search(GraphicObjects, searchText, ref itemToSelect);
            }
            finally
            {
                IsFiltering = false;
            }

            if (itemToSelect is not null)
            {
                itemToSelect.IsSelected = true;
            }
        }

        /// <summary>
        /// Resets the filter on the given level, then recurses into each node that has children;
        /// leaf nodes are skipped because they hold no nested level to reset.
        /// </summary>
        private static void ClearSearch(IEnumerable<SelectableObject> items)
        {
            var view = CollectionViewSource.GetDefaultView(items);

            view.Filter = null;

            items.EnumerateHierarchy(i => i.Children)
                .ForEach(i =>
                {
                    if (i.Children.Count <= 0)
                    {
                        return;
                    }

                    view = CollectionViewSource.GetDefaultView(items);

                    view.Filter = null;

                    ClearSearch(i.Children);
                });
        }

        /// <summary>
        /// Returns whether this level's view still shows any item after filtering. A lambda cannot
        /// capture a ref parameter, so the candidate is tracked in a local and copied back only
        /// when the caller had none yet.
        /// </summary>
        private static bool Search(IEnumerable<SelectableObject> items, string searchText, ref SelectableObject itemToSelect)
        {
            var view = CollectionViewSource.GetDefaultView(items);

            var itemToSelectLocal = itemToSelect;

            view.Filter = currentItem =>
            {
                var item = (SelectableObject)currentItem;

                var isMatching = IsMatchingSearchText(item, searchText);

                if (isMatching)
                {
                    itemToSelectLocal = item;
                }

                // The children are searched even when the node itself matches, so their filters
                // are installed and the node is expanded if a descendant matches.
                var anyChildMatching = item.Children.Count != 0 && Search(item.Children, searchText, ref itemToSelectLocal);

                if (anyChildMatching)
                {
                    item.IsExpanded = true;
                }

                // A node stays visible if it or any descendant matches, so the path to every match
                // remains in the tree.
                return isMatching | anyChildMatching;
            };

            if (itemToSelect is null && itemToSelectLocal is not null)
            {
                itemToSelect = itemToSelectLocal;
            }

            return !view.IsEmpty;
        }

        private static bool IsMatchingSearchText(SelectableObject item, string searchText)
        {
            // Case-insensitive prefix match: the text "pan" keeps "Panel1" but not "TopPanel".
            return item.Name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase);
        }

        public override async Task InitializeAsyncOverride()
        {
            // Must run before the root is loaded, because GetRootObjectAsync reads
            // SelectedScreenOption in cross-reference mode. Assigning the option there also starts
            // a reload through its setter, in addition to the load below.
            InitializeCrossReferenceConfig();

            var rootObject = await GetRootObjectAsync().ConfigureAwait(true);

            // The tree has either no root or exactly one.
            GraphicObjects = rootObject is null ? Array.Empty<SelectableObject>() : new[] { rootObject };

            if (rootObject is not null && Options.BindingType == BindingType.PropertyBinding)
            {
                var bindingSource = GetBindingSource();

                var selectedObject = rootObject;

                var objName = bindingSource?.ObjectFullName;

                // If the binding names an object, the node with exactly that name anywhere in the
                // tree replaces the root as the candidate; if no node has that name, the candidate
                // becomes null.
                if (objName is not null)
                {
                    selectedObject = GraphicObjects.EnumerateHierarchy(g => g.Children).FirstOrDefault(t => t.Name == objName);
                }

                // The backing field is assigned directly, bypassing the setter, so SelectedItem is
                // set only through the awaited SetSelectedItemAsync.
                if (bindingSource?.ObjectId is not null)
                {
                    if (selectedObject is not null)
                    {
                        selectedObject.IsSelected = true;
                        _selectedGraphicObject = selectedObject;
                    }

                    await SetSelectedItemAsync(selectedObject?.Object).ConfigureAwait(true);

                    // Assigned only after the source object has been set.
                    SelectedProperty = bindingSource.PropertyFullName;

                    ScreenId = rootObject.Object.UniqueId;
                }
            }
        }

        /// <summary>
        /// If the initial value is itself a PropertyBindingSource, the primary source is used. In
        /// every other case, including a null initial value, the initial binding source is used.
        /// </summary>
        private BindingSource GetBindingSource()
        {
            return Options.InitialBindingValue?.BindingType is BindingType.PropertyBindingSource
                ? Options.PrimaryBindingSource
                : Options.InitialBindingSource;
        }

        /// <summary>
        /// For a graphic object "Button1" and the property "Text", the parts "$GraphicObject",
        /// "Button1" and "Text" are joined by JoinPropertyNames. Any other object type starts with
        /// "$Screen", and an empty property leaves out the last part.
        /// </summary>
        protected override string GetBindingText(PropertyObject source, string property)
        {
            if (source is null)
                return null;

            var rootName = source.Type is ObjectType.GraphicObject ? "$GraphicObject" : "$Screen";
            return string.IsNullOrEmpty(property)
                ? (new[] { rootName, source.Name }).JoinPropertyNames()
                : (new[] { rootName, source.Name, property }).JoinPropertyNames();
        }

        /// <summary>
        /// Cross-reference mode takes precedence over a fixed Options.ScreenId; with neither
        /// available the result is null. The loaded object is walked up through Parent, so the tree
        /// always starts at its outermost ancestor.
        /// </summary>
        private async Task<SelectableObject> GetRootObjectAsync()
        {
            PropertyObject screenObject = null;

            if (Options.ShowCrossReferenceSelector)
            {
                screenObject = await GetCrossReferenceRootObjectAsync().ConfigureAwait(true);
            }
            else if (Options.ScreenId.HasValue)
            {
                screenObject = await ServiceClientFactory.GetInstance<IScreenDesignService>(Options.StoreInfo)
                    .GetScreenAsync(Options.ScreenId.Value).ConfigureAwait(true);
            }

            if (screenObject is null)
                return null;

            while (screenObject.Parent != null)
                screenObject = screenObject.Parent;

            return new SelectableObject(screenObject);
        }

        private async Task<PropertyObject> GetCrossReferenceRootObjectAsync()
        {
            // Equals is called on SelectedScreenOption, so the option must not be null here. An
            // option that is neither name yields null.
            if (SelectedScreenOption.Equals(nameof(GraphicalSelectorScreenOption.ScreenId)))
            {
                return await GetScreenOrContent(NavigationRootFolderType.Screens, ObjectType.Screen).ConfigureAwait(true);
            }

            if (SelectedScreenOption.Equals(nameof(GraphicalSelectorScreenOption.ContentId)))
            {
                return await GetScreenOrContent(NavigationRootFolderType.Contents, ObjectType.Content).ConfigureAwait(true);
            }

            return null;
        }

        /// <summary>
        /// Acts only in cross-reference mode: it turns the flag on and, if no option was chosen
        /// yet, defaults to the first option name.
        /// </summary>
        private void InitializeCrossReferenceConfig()
        {
            if (Options.ShowCrossReferenceSelector is false)
                return;

            if (IsCrossReferenceSelected is false)
            {
                IsCrossReferenceSelected = true;
            }

            if (string.IsNullOrEmpty(SelectedScreenOption))
            {
                SelectedScreenOption = AllScreenOptions.FirstOrDefault();
            }
        }

        private async Task LoadSelectedSourceObjectAsync()
        {
            // The property setters can call this before Options exists, and in that case nothing
            // is loaded.
            if (Options is null)
                return;

            var rootObject = await GetRootObjectAsync().ConfigureAwait(true);

            GraphicObjects = rootObject is null ? Array.Empty<SelectableObject>() : new[] { rootObject };

            // Going through the setter flags the new root and updates SelectedItem; a null root
            // clears the selection.
            SelectedGraphicObject = rootObject;

            ScreenId = rootObject?.Object.UniqueId;
        }

        /// <summary>
        /// Looks up ScreenOrContentId in the given root folder. An object of the requested type is
        /// loaded directly; when screens are requested and the id is a screen folder, its master
        /// screen is loaded instead. For example, id 5 resolving to a folder with MasterScreenId 12
        /// loads screen 12 and sets Options.ScreenId to 12. An unknown id or a mismatched type
        /// returns null.
        /// </summary>
        private async Task<PropertyObject> GetScreenOrContent(NavigationRootFolderType folderType, ObjectType objectType)
        {
            var service = ServiceClientFactory.GetInstance<IScreenDesignService>(Options.StoreInfo);

            // The id lookup is synchronous; only the screen fetch is awaited.
            if (service.GetNavigationObjectByIds(new[] { ScreenOrContentId }, folderType).TryGetValue(ScreenOrContentId, out var uniqueObject))
            {
                if (uniqueObject.ObjectType == objectType)
                {
                    Options.ScreenId = uniqueObject.UniqueId;
                    return await service.GetScreenAsync(uniqueObject.UniqueId).ConfigureAwait(true);
                }

                if (uniqueObject is ScreenFolderInfo screenFolderInfo && objectType is ObjectType.Screen)
                {
                    Options.ScreenId = screenFolderInfo.MasterScreenId;
                    return await service.GetScreenAsync(screenFolderInfo.MasterScreenId).ConfigureAwait(true);
                }
            }

            return null;
        }

        private static string GetWatermarkText()
        {
            // Called once from the constructor to fill the get-only SearchWatermark.
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "SCREEN_GRAPHIC_OBJECT");
        }
    }
}
