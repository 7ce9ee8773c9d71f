/*
 * Fills a tool chest with text script snippets from TextScriptViewHelper.GetSupportedSnippets,
 * which returns categories that can nest. LoadItemsCategorized puts a Favorite category first and
 * adds the snippet categories after it. EnumerateItemsCategorized flattens each top-level category
 * into its text script items, and keys every item by that top-level name. Filtering works as in
 * the block tool chest: a change of editor type to a value other than None, or a target change
 * event, reruns the filter with the current target device info and brand. Dragging produces no
 * data, and a double-click adds the snippet to the open text script editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.TextScripting.Helpers;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class TextScriptToolChestViewModel : ToolChestViewModel
    {

        private ScriptEditorType _scriptEditorType;
        private readonly IAppEnvService _appEnvService;
        private readonly IScriptDefinitionStore _scriptDefinitionStore;
        private readonly ITargetService _targetService;

        public ScriptEditorType ScriptEditorType
        {
            get => _scriptEditorType;
            set
            {
                if (SetProperty(ref _scriptEditorType, value))
                {
                    // SetProperty returns true only when the value really changed, so only a real
                    // change to a value other than None starts filtering.
                    if (value != ScriptEditorType.None)
                        ApplyFiltersAsync();
                }
            }
        }

        public TextScriptToolChestViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
            IDomainServiceProvider domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _appEnvService = domainServiceProvider.GetService<IAppEnvService>();
            _targetService = domainServiceProvider.GetService<ITargetService>();
            _scriptDefinitionStore = domainServiceProvider.GetService<IScriptDefinitionStore>();

            // The handler moves the work onto the UI dispatcher before checking the event.
            domainServiceProvider.GetService<IEventManager>().Subscribe<ObjectModifiedEventArgs>(OnObjectsModified);
        }

        protected override IEnumerable<(string Key, ToolChestElementBase Value)> EnumerateItemsCategorized()
        {
            var result = TextScriptViewHelper.GetSupportedSnippets(_appEnvService.PropertyDefinitionPath, _scriptDefinitionStore);

            foreach (var item in result)
            {
                // Nested subcategories are flattened, so items at any depth are found.
                foreach (var toolChestItem in EnumerateAllToolChestTextScriptItem(item.Children))
                {
                    // Every item, however deep it sits, is keyed by the name of its top-level
                    // category.
                    yield return (item.Name, toolChestItem);
                }
            }
        }

        protected override IList<ToolChestCategory> LoadItemsCategorized()
        {
            // The Favorite category is created empty here and always comes first in the list.
            var favoriteCategory = new ToolChestCategory(Favorite);
            var result = new List<ToolChestCategory>()
            {
                favoriteCategory
            };

            var toolChestCategories = TextScriptViewHelper.GetSupportedSnippets(_appEnvService.PropertyDefinitionPath, _scriptDefinitionStore);
            result.AddRange(toolChestCategories);

            return result;
        }

        private static IEnumerable<ToolChestTextScriptItem> EnumerateAllToolChestTextScriptItem(IEnumerable<ToolChestItemBase> toolChestItems)
        {
            // The walk goes down through categories only; OfType then keeps just the text script
            // items, leaving the categories out.
            return toolChestItems
                    .EnumerateHierarchy(t => (t as ToolChestCategory)?.Children)
                    .OfType<ToolChestTextScriptItem>();
        }

        protected override object CreateDragDropData(DragDropBeginEventArgs e)
        {
            // Text snippets cannot be dragged from this chest; returning null gives no drag data.
            return null;
        }

        #region Filter Blocks

        private async void OnObjectsModified(ObjectModifiedEventArgs e)
        {
            // ContextIdle priority runs the filter on the UI thread once work of higher priority
            // has been handled.
            await Application.Current.Dispatcher.InvokeAsync(new Action(() => FilterItems(e)), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void FilterItems(ObjectModifiedEventArgs e)
        {
            // Only target changes lead to filtering again; other modifications are ignored.
            if (ScreenHelper.IsTargetChange(e))
                ApplyFiltersAsync();
        }

        protected override bool DefaultFilter(object item, object filterContext)
        {
            // Categories and any other elements always pass the filter.
            if (!(item is ToolChestTextScriptItem toolChestItem))
                return true;

            FilterContext args = (FilterContext)filterContext;
            // The last argument is true only when the editor type is Global.
            return ScreenHelper.IsScriptBlockAvailable(toolChestItem.Definition, args.TargetInfo, args.Brand, ScriptEditorType == ScriptEditorType.Global);
        }

        protected override async Task<object> GetFilterContextAsync()
        {
            FilterContext filterContext = new FilterContext();
            // Without an open project, TargetInfo stays null and only the brand takes part in the
            // check.
            if (_appEnvService.CurrentProjectId.HasValue)
            {
                var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
                filterContext.TargetInfo = target.TargetDeviceInfo;
            }

            filterContext.Brand = _appEnvService.Brand;

            return filterContext;
        }

        #endregion

        protected async override void OnItemDoubleClick(object item)
        {
            if (!(item is ToolChestTextScriptItem scriptItem))
                return;

            // The double-click only acts in the Script view and when a text script editor context
            // exists.
            if (ScreenDesignContext.Instance.CurrentView != ScreenDesignComponent.Script)
                return;

            var context = ScreenDesignContext.Instance.CurrentTextScriptEditorContext;

            if (context == null)
                return;

            // The tool chest item is passed to the editor unchanged, together with the flag true.
            await context.ViewModel.AddTextScriptBlock(scriptItem, true)
                         .ConfigureAwait(true);
        }

        /// <summary>
        /// Carries the target device info and brand from GetFilterContextAsync to DefaultFilter.
        /// </summary>
        protected class FilterContext
        {
            public TargetDeviceInfo TargetInfo { get; set; }
            public string Brand { get; set; }
        }
    }
}
