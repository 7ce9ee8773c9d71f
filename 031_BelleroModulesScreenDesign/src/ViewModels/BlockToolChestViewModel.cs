/*
 * Fills a tool chest with script blocks found as ".scriptdef" files under the ScriptDefinitions
 * folder of the property definition path. Each file's top folder sets its block type, its folder
 * path is its category, and each item carries a script object built by the property object factory
 * and wrapped by the item view-model factory. The list is filtered again when the editor type
 * changes to a value other than None, or when a modified-object event is a target change. Each
 * filter pass checks every item's definition against the current target device info and brand.
 * Double-clicking an item adds that block to the open block editor, and dragging an item produces
 * a BlockDragDropData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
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
    public class BlockToolChestViewModel : ToolChestViewModel
    {
        /// <summary>
        /// Its Global value is passed to the availability check as a flag, so it changes which
        /// blocks stay visible.
        /// </summary>
        private ScriptEditorType _scriptEditorType;
        private const string ScriptDefinitionsDirectoryName = "ScriptDefinitions";
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IAppEnvService _appEnvService;
        private readonly ItemViewModelFactory _itemFactory;
        private readonly ITargetService _targetService;

        public ScriptEditorType ScriptEditorType
        {
            get => _scriptEditorType;
            set
            {
                // SetProperty returns true only when the value really changed, so setting the same
                // type again, or setting None, does not filter again.
                if (SetProperty(ref _scriptEditorType, value))
                {
                    if (value != ScriptEditorType.None)
                        ApplyFiltersAsync();
                }
            }
        }

        public BlockToolChestViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
            IDomainServiceProvider domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _propertyObjectFactory = domainServiceProvider.GetService<IPropertyObjectFactory>();
            _appEnvService = domainServiceProvider.GetService<IAppEnvService>();
            _targetService = domainServiceProvider.GetService<ITargetService>();
            _itemFactory = domainServiceProvider.CreateInstance<ItemViewModelFactory>();
            
            // The handler moves the work onto the UI dispatcher, because this event may be raised
            // off the UI thread.
            domainServiceProvider.GetService<IEventManager>().Subscribe<ObjectModifiedEventArgs>(OnObjectsModified);
        }

        protected override IEnumerable<(string Key, ToolChestElementBase Value)> EnumerateItemsCategorized()
        {
            // This is an iterator, so the missing-folder exception is thrown when the caller first
            // enumerates it, not when the method is called.
            string directory = Path.Combine(_appEnvService.PropertyDefinitionPath, ScriptDefinitionsDirectoryName);
            if (!Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException($"Folder '{directory}' does not exists.");
            }

            foreach (string file in PathHelper.EnumerateFilesOrdered(directory, "*.scriptdef", SearchOption.AllDirectories))
            {
                ScriptBlockType? blockType = GetScriptBlockType(file);

                // The name is worked out for every file, but it is only used when the file maps to
                // a block type.
                var name = PathHelper.GetNameAndOrder(Path.GetFileNameWithoutExtension(file)).name;
                // Files outside the five recognised folders give null and are left out of the tool
                // chest.
                if (blockType.HasValue)
                {
                    var itemBase = CreateToolChestItem(blockType.Value, name);
                    // The category is the file's folder relative to ScriptDefinitions; for example
                    // ScriptDefinitions\Triggers\Timers\x.scriptdef gives "Triggers\Timers".
                    string category = Path.GetDirectoryName(file).Substring(directory.Length + 1);
                    yield return ( category, itemBase);
                }
            }
        }

        private ToolChestElementBase CreateToolChestItem(ScriptBlockType scriptElementType, string typeName)
        {
            ToolChestScriptItem item = new ToolChestScriptItem(scriptElementType, typeName);

            // A script object is created for each item while the chest loads, and DefaultFilter
            // later reads its Definition.
            ScriptBlock scriptBlock = _propertyObjectFactory.CreateScriptObject(item.Type, item.Name);
            item.ScriptObjectItem = _itemFactory.CreateItem(scriptBlock);
            return item;
        }

        private ScriptBlockType? GetScriptBlockType(string file)
        {
            // The path is passed through RemoveOrderFromFile first, so the folder checks below
            // compare against the plain folder names.
            string fileWithoutOrder = PathHelper.RemoveOrderFromFile(file, _appEnvService.PropertyDefinitionPath);

            // The checks run in order and the first matching folder decides the type.
            if (PathHelper.IsUnder(fileWithoutOrder, _appEnvService.PropertyDefinitionPath, ScriptDefinitionsDirectoryName, "Triggers"))
                return ScriptBlockType.Trigger;

            if (PathHelper.IsUnder(fileWithoutOrder, _appEnvService.PropertyDefinitionPath, ScriptDefinitionsDirectoryName, "Operations"))
                return ScriptBlockType.Operation;

            if (PathHelper.IsUnder(fileWithoutOrder, _appEnvService.PropertyDefinitionPath, ScriptDefinitionsDirectoryName, "Values"))
                return ScriptBlockType.Value;

            if (PathHelper.IsUnder(fileWithoutOrder, _appEnvService.PropertyDefinitionPath, ScriptDefinitionsDirectoryName, "Logic"))
                return ScriptBlockType.LogicElement;

            if (PathHelper.IsUnder(fileWithoutOrder, _appEnvService.PropertyDefinitionPath, ScriptDefinitionsDirectoryName, "Expression"))
                return ScriptBlockType.Expression;

            return null;
        }

        protected override object CreateDragDropData(DragDropBeginEventArgs e)
        {
            // Only script items can be dragged; any other element gives null drag data.
            if (e.Data is ToolChestScriptItem scriptTypeItem)
            {
                return new BlockDragDropData(scriptTypeItem.Type.ToString(), scriptTypeItem.Name, e.Position);
            }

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
            if (ScreenHelper.IsTargetChange(e))
                ApplyFiltersAsync();
        }

        protected override bool DefaultFilter(object item, object filterContext)
        {
            // Elements that are not script items, such as categories, are always kept.
            if (!(item is ToolChestScriptItem toolChestItem))
            {
                return true;
            }

            // The context comes from GetFilterContextAsync; the last argument is true only in the
            // Global editor.
            FilterContext args = (FilterContext) filterContext;
            return ScreenHelper.IsScriptBlockAvailable(toolChestItem.ScriptObjectItem.Definition, args.TargetInfo, args.Brand, ScriptEditorType == ScriptEditorType.Global);
        }

	protected override async Task<object> GetFilterContextAsync()
        {
            FilterContext filterContext = new FilterContext();
            // With no open project, TargetInfo stays null and only the brand goes to the check.
            if (_appEnvService.CurrentProjectId.HasValue)
            {
                // ConfigureAwait(true) resumes on the captured context, so the filter continues on
                // the UI thread.
                var target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
                filterContext.TargetInfo = target.TargetDeviceInfo;
            }

            filterContext.Brand = _appEnvService.Brand;

            return filterContext;
        }

		#endregion

        protected async override void OnItemDoubleClick(object item)
        {
            if(!(item is ToolChestScriptItem scriptItem))
                return;

            // Double-clicks are ignored unless the Blocks view is active and a block editor
            // context exists.
            if(ScreenDesignContext.Instance.CurrentView != ScreenDesignComponent.Blocks)
                return;

            var context = ScreenDesignContext.Instance.CurrentBlockEditorContext;

            if (context == null)
                return;

            var scriptBlock = scriptItem.ScriptObjectItem.Block;

            // The new block is created from the stored block's object type and type name, not from
            // the item instance.
            await context.ViewModel.AddBlockAsync(scriptBlock.ScriptObjectType, scriptBlock.ScriptTypeName)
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
