/*
 * Backs a visual script block editor for one screen. It loads that screen's script sections
 * through a script service and wraps them in section and block view models. It turns view gestures
 * (drop, connect, drag, IntelliSense insert, section move, comment edit, copy, paste, delete) into
 * undo commands pushed onto the application undo stack. ScreenUniqueId is the key for the script
 * service, condition checks, commands and event filtering, so it has to be set before the editor
 * is activated. Sections are fetched once and fetched again only after a cache-expired event for
 * this screen, and every block view model gets property conditions applied before it is shown.
 * Navigation requests that arrive before the first load are queued and replayed by OnActivate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.TextScripting.ViewModels;
using Domain.Core.BindingSystem;
using Domain.Core.Scripting;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;
using Prism.Commands;
using Point = System.Windows.Point;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Modules.ScreenDesign.Scripting.Views;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    /// <summary>
    /// Abstract base for block editors. A derived class only has to supply IsGlobalScriptView,
    /// which decides which block definitions IntelliSense and Paste accept for the current target,
    /// brand and view kind.
    /// </summary>
    public abstract class BlockEditorViewModelBase :
        EditableDocumentViewModelBase,
        IScreenDesignComponentViewModel, IRequiresObjectModifiedNotification
    {
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IScriptBlockServiceFactory _scriptBlockServiceFactory;
        /// <summary>
        /// Last selection reported through SelectedObjectsChangedCommand. It is null until the
        /// first report; CanCopy and CanDelete use null-conditional checks on it, and Copy and
        /// Delete expect it to hold only BlockItemViewModel entries.
        /// </summary>
        private IList _selectedObjects;
        private readonly IPropertyObjectSerializer _serializer;
        /// <summary>
        /// Step, in canvas units, added on both axes for each repeated paste into one section. The
        /// nth paste into a section since the last Copy shifts every pasted block by n × 32, so the
        /// first paste moves blocks by 32 and the third by 96.
        /// </summary>
        private const double PasteOffset = 32.0;
        /// <summary>
        /// -1 means no section is selected. CanCopy and CanDelete return false for it, and Paste
        /// then skips the position offset.
        /// </summary>
        private int _selectedSectionIndex = -1;
        private BlockSectionItemViewModelCollection _items;
        private readonly IConditionChecker _conditionChecker;
        private bool _isSectionIndexVisible = true;
        private bool _showAllComments = true;
        private CurrentElementInfo _currentElementInfo;
        /// <summary>
        /// Navigation targets received while _blocksLoaded is still false. OnActivate replays them
        /// and then clears this field.
        /// </summary>
        private IList<NavigationObjectIdentifier> _pendingNavigation;
        /// <summary>
        /// Becomes true only after OnInitialize's first LoadScriptBlocksAsync completes.
        /// NavigateToObjects queues its request instead of resolving it while this is false.
        /// </summary>
        private bool _blocksLoaded;
        /// <summary>
        /// Sections from the last fetch, or null before any load. LoadScriptBlocksAsync compares
        /// the reference to decide whether the view models must be rebuilt, and NavigateToObjects
        /// and GetPropertyObjectsOverrideAsync read objects from it.
        /// </summary>
        private IScriptSectionCollection _sections;
        /// <summary>
        /// Subscription token for CacheEntryExpiredEvent. Dispose releases it and sets it to null,
        /// so a second Dispose call does nothing.
        /// </summary>
        private IDisposable _eventToken;
        /// <summary>
        /// Set by OnScreenExpired and cleared by LoadScriptBlocksAsync. While it is true, the next
        /// load fetches sections again even though a cached set exists.
        /// </summary>
        private bool _isExpired;
        private readonly IServiceFactory _serviceFactory;
        /// <summary>
        /// Maps a section index to the number of pastes into that section since the last Copy. Copy
        /// clears it, and UpdatePastePosition increments it.
        /// </summary>
        private readonly Dictionary<int, int> _sectionPasteCounter = new Dictionary<int, int>();
        private readonly IVariableService _variableService;
        private readonly ITargetService _targetService;
        private readonly IEnumDefinitionStore _enumDefinitionStore;
        private readonly string _brand;

        protected BlockEditorViewModelBase([NotNull] IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            // Validates the argument before anything below dereferences it; the discard only
            // exists to allow the throw expression.
            _ = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));

            // All domain services are resolved once here and kept for the lifetime of the view
            // model.
            IDomainServiceProvider domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _scriptBlockServiceFactory = domainServiceProvider.GetService<IScriptBlockServiceFactory>();
            _propertyObjectFactory = domainServiceProvider.GetService<IPropertyObjectFactory>();
            _serializer = domainServiceProvider.GetService<IPropertyObjectSerializer>();
            PatchFactory = domainServiceProvider.GetService<IPatchFactory>();
            _conditionChecker = domainServiceProvider.GetService<IConditionChecker>();
            ItemFactory = domainServiceProvider.CreateInstance<ItemViewModelFactory>();
            Store = domainServiceProvider.GetService<IScriptDefinitionStore>();
            // Gives Items a collection from the factory before any sections are loaded.
            // LoadScriptBlocksAsync later replaces it with a collection built from the fetched
            // sections.
            _items = ItemFactory.CreateSectionItems();
            // The view binds these commands. Each handler returns its result by writing into the
            // event args (Task, BlockTask, Handled, Cancelled, IntelliSenseItems, CopyTask)
            // instead of returning a value.
            RequestDragDropObjectCommand = new DelegateCommand<RequestDragDropObjectEventArgs>(OnRequestDragDropObject);
            DropCommand = new DelegateCommand<BlockDropEventArgs>(OnDrop);
            InsertIntelliSenseItem = new DelegateCommand<BlockIntelliSenseInsertEventArgs>(OnInsertIntelliSenseItem);
            CanConnectCommand = new DelegateCommand<CanConnectEventArgs>(OnCanConnect);
            ConnectChangeCommand = new DelegateCommand<ConnectionEventArgs>(OnConnectionChange);
            SelectedObjectsChangedCommand = new DelegateCommand<SelectedObjectsChangedEventArgs>(OnSelectedObjectsChanged);
            DragActionCompletedCommand = new DelegateCommand<DragActionCompletedEventArgs>(OnDragActionCompleted);
            RequestIntelliSenseItemsCommand = new DelegateCommand<RequestIntelliSenseItemsEventArgs>(OnRequestIntelliSenseItems);
            // Both toggle commands are typed with RequestIntelliSenseItemsEventArgs, but their
            // handlers ignore the argument.
            ToggleCommentsVisibilityCommand = new DelegateCommand<RequestIntelliSenseItemsEventArgs>(OnToggleCommentsVisibility);
            ToggleSectionIndexVisibilityCommand = new DelegateCommand<RequestIntelliSenseItemsEventArgs>(OnToggleSectionIndexVisibility);
            RequestCopyCommand = new DelegateCommand<RequestCreateCopyEventArgs>(OnRequestCreateCopy);
            RequestRemoveTempBlocksCommand = new DelegateCommand<RequestRemoveTempBlocksEventArgs>(OnRequestRemoveTempBlocks);
            MoveItemCommand = new DelegateCommand<ItemMovingEventArgs>(OnExecuteItemMove);

            IEventManager eventManager = domainServiceProvider.GetService<IEventManager>();
            _serviceFactory = domainServiceProvider.GetService<IServiceFactory>();
            // Cache expiry for any key is delivered here. OnScreenExpired filters the events by
            // this editor's ScreenUniqueId.
            _eventToken = eventManager.Subscribe<CacheEntryExpiredEvent>(OnScreenExpired);
            // Global variable service tied to the base class's StoreInfo. Copy and Paste use it to
            // collect and recreate variables and variable folders that copied blocks are bound to.
            _variableService = _serviceFactory.GetService<IVariableService>(StoreInfo);
            _targetService=domainServiceProvider.GetService<ITargetService>();
            _brand = domainServiceProvider.GetService<IAppEnvService>().Brand;
            _enumDefinitionStore=domainServiceProvider.GetService<IEnumDefinitionStore>();
        }

        /// <summary>
        /// Passed to ScreenHelper.IsScriptBlockAvailable so that IntelliSense suggestions and
        /// pasted blocks are filtered differently for the global script view and for a screen's
        /// script.
        /// </summary>
        public abstract bool IsGlobalScriptView { get; }

        public ICommand DropCommand { get; }
        public ICommand InsertIntelliSenseItem { get; }
        public ICommand RequestDragDropObjectCommand { get; }
        public ICommand CanConnectCommand { get; }
        public ICommand ConnectChangeCommand { get; }
        public ICommand SelectedObjectsChangedCommand { get; }
        public ICommand DragActionCompletedCommand { get; }
        public ICommand RequestIntelliSenseItemsCommand { get; }
        public ICommand ToggleCommentsVisibilityCommand { get; }
        public ICommand ToggleSectionIndexVisibilityCommand { get; }
        public ICommand RequestCopyCommand { get; }
        public ICommand RequestRemoveTempBlocksCommand { get; }
        public ICommand MoveItemCommand { get; }
        public Guid ScreenUniqueId { get; set; }
        public IParentContainerViewModel ParentContainerViewModel { get; set; }
        /// <summary>
        /// This editor supplies no display name of its own.
        /// </summary>
        public override string DisplayName => null;

        public override bool SupportsPropertyUpdateThroughPi => false;

        /// <summary>
        /// The private setter raises change notification. LoadScriptBlocksAsync replaces the whole
        /// collection at once rather than editing it in place.
        /// </summary>
        public BlockSectionItemViewModelCollection Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Created lazily by the first LoadScriptBlocksAsync and then reused. Handlers such as
        /// OnCanConnect, ConnectAsync and OnRequestCreateCopy call it directly, so they depend on a
        /// load having happened first.
        /// </summary>
        public IScriptService ScriptService { get; private set; }

        public IScriptDefinitionStore Store { get; }

        public IPatchFactory PatchFactory { get; }

        public ItemViewModelFactory ItemFactory { get; }

        /// <summary>
        /// Global commands are re-evaluated only when the value actually changes, because copy,
        /// delete and paste availability depends on the selected section.
        /// </summary>
        public int SelectedSectionIndex
        {
            get => _selectedSectionIndex;
            set
            {
                if (SetProperty(ref _selectedSectionIndex, value))
                {
                    AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
                }
            }
        }

        public bool IsSectionIndexVisible
        {
            get => _isSectionIndexVisible;
            private set => SetProperty(ref _isSectionIndexVisible, value);
        }

        public bool ShowAllComments
        {
            get => _showAllComments;
            private set => SetProperty(ref _showAllComments, value);
        }

        /// <summary>
        /// Pairs a section index with an optional block id. Navigation and section moves set it; a
        /// null block id points at a section as a whole.
        /// </summary>
        public CurrentElementInfo CurrentElementInfo
        {
            get => _currentElementInfo;
            set => SetProperty(ref _currentElementInfo, value);
        }

        /// <summary>
        /// Only stores the id. The script service is created from it on the next load, so it has to
        /// be called before the first activation.
        /// </summary>
        public void SetScreenUniqueId(Guid screenUniqueId)
        {
            ScreenUniqueId = screenUniqueId;
        }

        /// <summary>
        /// Async void event handler. It ignores expiry events for other keys and marks this editor
        /// expired. It reloads at once only while the editor is active; otherwise the flag stays
        /// set and the next OnActivate does the reload.
        /// </summary>
        private async void OnScreenExpired(CacheEntryExpiredEvent e)
        {
            if (!Equals(e.Key, ScreenUniqueId))
            {
                return;
            }

            _isExpired = true;
            if (IsActive)
            {
                // Runs the reload through the WPF dispatcher so that Items is replaced on the UI
                // thread.
                await System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    await LoadScriptBlocksAsync().ConfigureAwait(true);
                });
            }
        }

        /// <summary>
        /// Builds the service on first use. It returns early when sections are cached and not
        /// expired; otherwise it fetches sections opened for edit and rebuilds the view models. For
        /// example, the first call fetches, a second call returns at once, a call after an expiry
        /// event fetches again, and if the service hands back the same collection instance the
        /// existing view models are kept.
        /// </summary>
        private async Task LoadScriptBlocksAsync()
        {
            ScriptService ??= _scriptBlockServiceFactory.GetService(ScreenUniqueId, StoreInfo);

            if (!_isExpired && _sections != null)
            {
                return;
            }

            // The flag is cleared before the await, so an expiry that arrives during the fetch
            // sets it again and forces another load next time.
            _isExpired = false;
            IScriptSectionCollection sections = await ScriptService.GetSectionsAsync(new ScriptOpenOptions { ForEdit = true }).ConfigureAwait(true);
            // The same collection instance means the current view models still describe it, so
            // nothing is rebuilt.
            if (ReferenceEquals(_sections, sections))
            {
                return;
            }

            _sections = sections;
            BlockSectionItemViewModelCollection items = ItemFactory.CreateSectionItems(sections);
            // Conditions are applied to every block in every section before Items is assigned, so
            // the view never shows block editors without their visibility, editability and enum
            // restrictions.
            await items.SelectMany(i => i).ForEachAsync(ApplyConditionsAsync).ConfigureAwait(true);
            Items = items;
        }

        /// <summary>
        /// Reacts only after initialization, only to events for this screen that involve blocks,
        /// and only to Update changes. A null argument gives a null id that cannot equal the Guid,
        /// so it returns quietly. Additions and removals are not handled here.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (!IsInitialized)
            {
                return;
            }

            if (objectModifiedEventArgs?.ScreenUniqueId != ScreenUniqueId)
            {
                return;
            }

            if (!objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Block))
            {
                return;
            }

            IReadOnlyCollection<ChangeInfo> updateChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Update);
            if (updateChanges != null)
            {
                await updateChanges.Where(c => c.ObjectType == ObjectType.Block)
                                   .ForEachAsync(RefreshObject)
                                   .ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Returning false tells the base class that this editor does not take over handling of any
        /// property object.
        /// </summary>
        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return false;
        }

        /// <summary>
        /// Skips changes without property names and blocks that are not in Items. Conditions are
        /// re-applied before the named properties refresh, because a changed value can alter the
        /// visibility or editability of other properties of the same block.
        /// </summary>
        private async Task RefreshObject(ChangeInfo change)
        {
            if (change.PropertyFullNames.Count == 0)
            {
                return;
            }

            var blockItem = Items.TryGetItem(change.ObjectId);
            if (blockItem == null)
            {
                return;
            }

            await ApplyConditionsAsync(blockItem).ConfigureAwait(true);
            change.PropertyFullNames.ForEach(blockItem.RefreshValue);
        }

        /// <summary>
        /// Drag data whose type text does not parse to ScriptBlockType leaves BlockTask unset.
        /// Otherwise the view receives a task that produces a preview block view model which is not
        /// yet part of the script.
        /// </summary>
        private void OnRequestDragDropObject(RequestDragDropObjectEventArgs e)
        {
            if (!e.DragDropData.Type.TryParseToEnum(out ScriptBlockType type))
            {
                return;
            }

            e.BlockTask = CreateItemForDragDrop(type, e.DragDropData.SubType);
        }

        /// <summary>
        /// Passes true to ApplyConditionsAsync so that the condition checker reads property values
        /// from this in-memory block, which has not been added to the script.
        /// </summary>
        private async Task<object> CreateItemForDragDrop(ScriptBlockType type, string subType)
        {
            ScriptBlock block = await CreateBlockAsync(type, subType).ConfigureAwait(true);
            BlockItemViewModel blockItem = ItemFactory.CreateItem(block);
            await ApplyConditionsAsync(blockItem, true).ConfigureAwait(true);
            return blockItem;
        }

        /// <summary>
        /// Enum.Parse throws on an unknown type name, unlike the TryParse used for drag previews.
        /// The drop position is applied only when the drop lands on a section that can take the
        /// block. A trigger dropped on a section that already has one keeps index -1 and its
        /// default position.
        /// </summary>
        private async void OnDrop(BlockDropEventArgs e)
        {
            SetAsActiveViewModel();
            ScriptBlockType type = (ScriptBlockType)Enum.Parse(typeof(ScriptBlockType), e.Data.Type);
            int sectionIndex = -1;
            var droppedSection = e.Section as BlockSectionItemViewModel;
            ScriptBlock block = await CreateBlockAsync(type, e.Data.SubType).ConfigureAwait(true);
            block.UniqueId = Guid.NewGuid();
            if (droppedSection != null)
            {
                // Example: dropping a Trigger on section 2, which already has a trigger, fails
                // this test. The command then receives -1 and e.SectionIndex reports Items.Count.
                if (type != ScriptBlockType.Trigger || droppedSection.Section.Trigger == null)
                {
                    sectionIndex = droppedSection.Index;
                    block.Left = e.Position.X;
                    block.Top = e.Position.Y;
                }
            }

            var command = new ScriptBlocksAddCommand(new[] { block }, sectionIndex, ScreenUniqueId, GetBlockLocalizationKey(block));
            e.NewObjectId = block.UniqueId;
            // For -1 the view is told Items.Count, the index just past the last existing section.
            e.SectionIndex = sectionIndex < 0 ? Items.Count : sectionIndex;
            // The handler is async void, so the undo push is handed back through e.Task for the
            // view to await.
            e.Task = AppContextProvider.CurrentContext.AddToUndoStack(command);
        }

        /// <summary>
        /// Takes effect only when the editor is hosted in a ScreenDesignContainerViewModel; other
        /// parents are left untouched.
        /// </summary>
        private void SetAsActiveViewModel()
        {
            if (ParentContainerViewModel is ScreenDesignContainerViewModel screenDesignContainerViewModel)
            {
                screenDesignContainerViewModel.SetAsActiveViewModel();
            }
        }

        /// <summary>
        /// The null check runs before any await, so the ArgumentNullException is thrown to the
        /// caller directly instead of being stored in the returned task.
        /// </summary>
        public Task AddBlockAsync(ScriptBlockType scriptType, string subType)
        {
            if (subType == null)
            {
                throw new ArgumentNullException(nameof(subType));
            }

            return AddBlockCoreAsync(scriptType, subType);
        }

        /// <summary>
        /// Creates the block with defaults and a fresh id, then adds it through an undo command
        /// with section index -1, the same value OnDrop uses when no target section applies.
        /// </summary>
        public async Task AddBlockCoreAsync(ScriptBlockType scriptType, string subType)
        {
            ScriptBlock block = await CreateBlockAsync(scriptType, subType).ConfigureAwait(true);
            // Sets a new UniqueId of the script block
            block.UniqueId = Guid.NewGuid();
            var command = new ScriptBlocksAddCommand(new[] { block }, -1, ScreenUniqueId, GetBlockLocalizationKey(block));
            await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
        }

        /// <summary>
        /// Validates the trigger name synchronously and then delegates the work to the core method.
        /// </summary>
        internal Task CreateAndConnectTriggerBlockToScreenObjectAsync(string triggerBlockName, Dictionary<string, object> triggerPropertyDictionary, Dictionary<string, object> sourcePropertyDictionary)
        {
            if (triggerBlockName == null)
            {
                throw new ArgumentNullException(nameof(triggerBlockName));
            }
            return CreateAndConnectTriggerBlockToScreenObjectCoreAsync(triggerBlockName, triggerPropertyDictionary, sourcePropertyDictionary);
        }

        /// <summary>
        /// Creates a trigger and a "ScreenObject" source block, each with the given property
        /// values. One undoable command adds both to SelectedSectionIndex and connects the source's
        /// point 0 (empty part name) to the trigger's point 0 on its "Source" part.
        /// </summary>
        private async Task CreateAndConnectTriggerBlockToScreenObjectCoreAsync(string triggerBlockName, Dictionary<string, object> triggerPropertyDictionary, Dictionary<string, object> sourcePropertyDictionary)
        {
            const string defaultSource = "ScreenObject";

            ScriptBlock triggerBlock = await CreateBlockWithProperties(ScriptBlockType.Trigger, triggerBlockName, triggerPropertyDictionary).ConfigureAwait(true);
            // Sets unique id of each script block
            triggerBlock.UniqueId = Guid.NewGuid();

            ScriptBlock sourceBlock = await CreateBlockWithProperties(ScriptBlockType.Source, defaultSource, sourcePropertyDictionary).ConfigureAwait(true);
            // Sets unique id of each script block
            sourceBlock.UniqueId = Guid.NewGuid();

            const int sourcePointIndex = 0;
            const int triggerPointIndex = 0;
            const string sourcePartName = "";
            const string triggerPartName = "Source";
            ConnectionData connctionData = new ConnectionData(sourcePointIndex, triggerPointIndex, sourcePartName, triggerPartName);
            // Both blocks go into a single command, so one undo removes the pair and their
            // connection together; the trigger's id is passed as the connection target.
            List<ScriptBlock> blocks = new List<ScriptBlock> { triggerBlock, sourceBlock, };
            ScriptBlocksAddAndConnectCommand command = new ScriptBlocksAddAndConnectCommand(
                                                           blocks, triggerBlock.UniqueId, SelectedSectionIndex, ScreenUniqueId,
                                                           connctionData, string.Empty);
            await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
        }

        /// <summary>
        /// Creates the block with defaults and then copies in only the entries whose key and value
        /// are non-null and whose key names an existing property. Unknown keys are skipped without
        /// an error, and a null dictionary leaves the defaults in place.
        /// </summary>
        private async Task<ScriptBlock> CreateBlockWithProperties(ScriptBlockType scriptBlockType, string blockName, Dictionary<string, object> blockPropertyDictionary)
        {
            ScriptBlock triggerBlock = await CreateBlockAsync(scriptBlockType, blockName).ConfigureAwait(true);
            triggerBlock.UniqueId = Guid.NewGuid();

            if (blockPropertyDictionary == null)
            {
                return triggerBlock;
            }

            foreach (KeyValuePair<string, object> property in blockPropertyDictionary)
            {
                if (property.Key != null && property.Value != null && triggerBlock.GetProperty(property.Key) != null)
                {
                    triggerBlock.SetValue(property.Key, property.Value);
                }
            }

            return triggerBlock;
        }

        /// <summary>
        /// Label key for undo commands. It falls back to the definition's Name when no localization
        /// key is defined.
        /// </summary>
        private string GetBlockLocalizationKey(ScriptBlock block)
        {
            ScriptBlockDefinition definition = Store.GetScriptDefinition(block.ScriptObjectType, block.ScriptTypeName);
            return string.IsNullOrEmpty(definition.LocalizationKey) ? definition.Name : definition.LocalizationKey;
        }

        /// <summary>
        /// Unrecognised item kinds and a second trigger in a section that already has one are
        /// marked Handled and add nothing. Otherwise a new block is created and connected to the
        /// target's point and part through one undoable command returned in e.Task.
        /// </summary>
        private async void OnInsertIntelliSenseItem(BlockIntelliSenseInsertEventArgs e)
        {
            var (definition, pointIndex, partName) = GetItemInfoToInsert(e);
            if (definition is null)
            {
                e.Handled = true;
                return;
            }

            BlockSectionItemViewModel sectionItem = (BlockSectionItemViewModel)e.Section;

            if (sectionItem.Section.Trigger is not null && definition.Type is ScriptBlockType.Trigger)
            {
                e.Handled = true;
                return;
            }

            ScriptBlock target = ((BlockItemViewModel)e.Target).Block;
            ScriptBlock block = await CreateBlockAsync(definition.Type, definition.Name).ConfigureAwait(true);
            block.UniqueId=Guid.NewGuid();
            var connectionData = new ConnectionData(pointIndex, e.TargetPointIndex, partName, e.TargetPartName);
            string localizationKey = string.IsNullOrEmpty(definition.LocalizationKey) ? definition.Name : definition.LocalizationKey;
            var command = new ScriptBlocksAddAndConnectCommand(block, target.UniqueId, sectionItem.Index, ScreenUniqueId, connectionData, localizationKey);
            e.Task = AppContextProvider.CurrentContext.AddToUndoStack(command);
        }

        /// <summary>
        /// Two item shapes carry the same definition, point index and part name. Any other object
        /// yields (null, -1, null), which the caller treats as nothing to insert.
        /// </summary>
        private static (ScriptBlockDefinition definition, int pointIndex, string partName) GetItemInfoToInsert(BlockIntelliSenseInsertEventArgs e)
        {
            return e.Item switch
            {
                ScriptBlockIntelliSenseItem intelliSenseItem => (intelliSenseItem.Definition, intelliSenseItem.PointIndex, intelliSenseItem.PartName),
                BlockIntelliSenseItemViewModel intelliSenseItemViewModel => (intelliSenseItemViewModel.Definition, intelliSenseItemViewModel.PointIndex, intelliSenseItemViewModel.PartName),
                _ => (null, -1, null)
            };
        }

        /// <summary>
        /// Every block this editor creates goes through here, so the target-specific defaults in
        /// SetDefaultValuesAsync reach drops, inserts, previews and programmatic adds alike.
        /// </summary>
        private async Task<ScriptBlock> CreateBlockAsync(ScriptBlockType type, string subType)
        {
            ScriptBlock scriptObject = _propertyObjectFactory.CreateScriptObject(type, subType);
            await SetDefaultValuesAsync(scriptObject).ConfigureAwait(true);
            return scriptObject;
        }

        /// <summary>
        /// Only the "LowSpace" trigger receives defaults. Its StorageType becomes the value of the
        /// first "Storage" enum entry, in definition order, that the current target supports, or
        /// null if none match. For example, a target that supports only SD cards gets the "SDCard"
        /// entry's value.
        /// </summary>
        private async Task SetDefaultValuesAsync(ScriptBlock scriptBlock)
        {
            if (scriptBlock.ScriptObjectType == ScriptBlockType.Trigger && scriptBlock.ScriptTypeName == "LowSpace")
            {
                Target target =await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);
                object value=_enumDefinitionStore.GetEnumDefinition("Storage")
                                                 .ValueDefinitions
                                                 .Where(definition => IsStorageTypeSupportedByTarget(definition.Name,target))
                                                 .Select(o => o.Value).FirstOrDefault();

                scriptBlock.SetValue("StorageType",value) ;
            }
        }

        /// <summary>
        /// Maps the three known storage names to the target's capability checks. Any other name
        /// counts as unsupported.
        /// </summary>
        private static bool IsStorageTypeSupportedByTarget(string storageType, Target target)
        {
            if (storageType == "USBStorage" && target.TargetDeviceInfo.IsUsbSupported())
            {
                return true;
            }

            if (storageType == "SDCard" && target.TargetDeviceInfo.IsSdCardSupported())
            {
                return true;
            }

            if (storageType == "LocalStorage" && target.TargetDeviceInfo.IsLocalStorageSupported())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs other than two block view models leave e.Task unset. For block pairs the answer
        /// comes from the script service asynchronously.
        /// </summary>
        private void OnCanConnect(CanConnectEventArgs e)
        {
            if (!(e.DraggingItem is BlockItemViewModel draggingItem) || !(e.TargetItem is BlockItemViewModel targetItem))
            {
                return;
            }

            var connectionData = new ConnectionData(e.DraggingPointIndex, e.TargetPointIndex, e.DraggingPartName, e.TargetPartName);
            e.Task = ScriptService.CanConnectAsync(draggingItem.Block, targetItem.Block, connectionData);
        }

        /// <summary>
        /// Disconnecting first frees endpoints that the same gesture reconnects elsewhere.
        /// </summary>
        private void OnConnectionChange(ConnectionEventArgs e)
        {
            e.Task = DisconnectThenConnectAsync(e);
        }

        /// <summary>
        /// The steps run in sequence, so every disconnection has finished before the first
        /// connection is attempted.
        /// </summary>
        private async Task DisconnectThenConnectAsync(ConnectionEventArgs e)
        {
            await DisconnectAsync(e).ConfigureAwait(true);
            await ConnectAsync(e).ConfigureAwait(true);
        }

        /// <summary>
        /// Non-block pairs are skipped. A link is removed by the dragging block's point index and
        /// part name alone, and both blocks then refresh their connection visuals.
        /// </summary>
        private Task DisconnectAsync(ConnectionEventArgs e)
        {
            return e.DisconnectionData.ForEachAsync(async connectionData =>
            {
                if (!(connectionData.DraggingItem is BlockItemViewModel draggingItem) || !(connectionData.TargetItem is BlockItemViewModel targetItem))
                {
                    return;
                }

                await ScriptService.DisconnectAsync(draggingItem.Block, connectionData.DraggingItemConnection.PointIndex, connectionData.DraggingItemConnection.PartName).ConfigureAwait(true);
                draggingItem.RefreshConnections();
                targetItem.RefreshConnections();
            });
        }

        /// <summary>
        /// Sets Cancelled when the service refuses a connection, which reports the refusal back to
        /// the view. Both blocks refresh their connections whatever the outcome.
        /// </summary>
        private Task ConnectAsync(ConnectionEventArgs e)
        {
            return e.ConnectionData.ForEachAsync(async connectionData =>
            {
                if (!(connectionData.DraggingItem is BlockItemViewModel draggingItem) || !(connectionData.TargetItem is BlockItemViewModel targetItem))
                {
                    return;
                }
                var currentConnectionData = new ConnectionData(connectionData.DraggingItemConnection.PointIndex, connectionData.TargetItemConnection.PointIndex, connectionData.DraggingItemConnection.PartName, connectionData.TargetItemConnection.PartName);
                connectionData.Cancelled = !await ScriptService.ConnectAsync(draggingItem.Block, targetItem.Block, currentConnectionData).ConfigureAwait(true);
                draggingItem.RefreshConnections();
                targetItem.RefreshConnections();
            });
        }

        /// <summary>
        /// A copy-drag becomes an add-and-connect command; a plain drag becomes a drag command
        /// labelled with the dragged item's key. Any other payload leaves e.Task unset.
        /// </summary>
        private void OnDragActionCompleted(DragActionCompletedEventArgs e)
        {
            var item = (BlockItemViewModel)e.DraggingItem;
            switch (e.Data)
            {
                case DragCopyActionData copyData:
                    UndoCommand addFromCopyCommand = CreateAddAndConnectCommand(copyData);
                    e.Task = AppContextProvider.CurrentContext.AddToUndoStack(addFromCopyCommand);
                    break;

                case DragActionData dragData:
                    UndoCommand undoCommand = new ScriptElementsDragCommand(ScreenUniqueId, dragData, item.LocalizationKey);
                    e.Task = AppContextProvider.CurrentContext.AddToUndoStack(undoCommand);
                    break;
            }
        }

        /// <summary>
        /// The copied blocks are added to the payload's section. When connection data is present,
        /// only the first block is connected to the target element and moved to the primary
        /// position. Without it, both the target id and the connection stay null. The cast of
        /// TargetElementId to Guid throws if that id is null.
        /// </summary>
        private UndoCommand CreateAddAndConnectCommand(DragCopyActionData copyData)
        {
            List<ScriptBlock> blocks = copyData.Blocks.Cast<BlockItemViewModel>().Select(b => b.Block).ToList(copyData.Blocks.Count);
            Guid? addedBlockTargetId = null;
            ConnectionData connectionData = null;
            if (copyData.ConnectionData != null)
            {
                ScriptBlock block = blocks[0];
                connectionData = new ConnectionData(copyData.ConnectionData.PointIndex, copyData.ConnectionData.TargetPointIndex, copyData.ConnectionData.PartName, copyData.ConnectionData.TargetPartName);
                if (copyData.PrimaryElementPosition != null)
                {
                    block.Left = copyData.PrimaryElementPosition.Value.X;
                    block.Top = copyData.PrimaryElementPosition.Value.Y;
                }

                addedBlockTargetId = (Guid)copyData.ConnectionData.TargetElementId;
            }

            return new ScriptBlocksAddAndConnectCommand(blocks, addedBlockTargetId, copyData.SectionIndex, ScreenUniqueId, connectionData, ((BlockItemViewModel)copyData.Blocks[0]).LocalizationKey);
        }

        /// <summary>
        /// Global commands are re-evaluated because CanCopy and CanDelete depend on this selection.
        /// </summary>
        private void OnSelectedObjectsChanged(SelectedObjectsChangedEventArgs e)
        {
            _selectedObjects = e.SelectedObjects;
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        /// <summary>
        /// Cast throws if any selected object is not a BlockItemViewModel.
        /// </summary>
        private IList<ScriptBlock> GetSelectedBlocks()
        {
            return _selectedObjects.Cast<BlockItemViewModel>().Select(s => s.Block).ToList(_selectedObjects.Count);
        }

        /// <summary>
        /// Asks the service which block types can connect at the given point and part, then removes
        /// those unavailable for the current target device, brand and view kind. In NameAndVisual
        /// view each entry is a task that builds a preview block; otherwise the raw items are
        /// listed. Either way the entries are grouped by their "Type" property.
        /// </summary>
        private async void OnRequestIntelliSenseItems(RequestIntelliSenseItemsEventArgs e)
        {
            if (!(e.Block is BlockItemViewModel blockItem))
            {
                return;
            }

            IList<ScriptBlockIntelliSenseItem> allItems = ScriptService.GetConnectableTypes(new ScriptBlockCompletionRequest(blockItem.Block, e.PointIndex, e.PartName));
            Target target =await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);

            var filteredItems = allItems
                .Where(script => ScreenHelper.IsScriptBlockAvailable(script.Definition,target.TargetDeviceInfo, _brand, IsGlobalScriptView)).ToList();

            System.Windows.Data.ListCollectionView intelliSenseItems;
            switch (e.View)
            {
                case IntelliSenseView.NameAndVisual:
                    List<Task<BlockIntelliSenseItemViewModel>> intelliSenseViewModelsTask = filteredItems.Select(CreateIntelliSenseItem).ToList(filteredItems.Count);
                    intelliSenseItems = new System.Windows.Data.ListCollectionView(intelliSenseViewModelsTask);
                    break;

                default:
                    intelliSenseItems = new System.Windows.Data.ListCollectionView(filteredItems);
                    break;
            }
            
            intelliSenseItems.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Type"));
            e.IntelliSenseItems = intelliSenseItems;
        }

        /// <summary>
        /// Creates a block with defaults only to feed the visual preview; it is not added to the
        /// script.
        /// </summary>
        private async Task<BlockIntelliSenseItemViewModel> CreateIntelliSenseItem(ScriptBlockIntelliSenseItem arg)
        {
            ScriptBlock block = await CreateBlockAsync(arg.Definition.Type, arg.Definition.Name).ConfigureAwait(true);
            return ItemFactory.CreateIntelliSenseItem(arg.Definition, block, arg.PointIndex, arg.PartName);
        }

        /// <summary>
        /// Filter for the IntelliSense search box. Unknown objects never match. Others match when
        /// their localized display name (localization key, or Name if the key is empty) is
        /// non-empty and contains the search text, ignoring case; an item whose text localizes to
        /// empty is hidden.
        /// </summary>
        public static Func<object, string, bool> IntelliSenseFilter => (o, searchText) =>
        {
            var definition = o switch
            {
                ScriptBlockIntelliSenseItem item => item.Definition,
                BlockIntelliSenseItemViewModel itemViewModel => itemViewModel.Definition,
                _ => null
            };

            if (definition is null)
            {
                return false;
            }

            string displayName = Localize(string.IsNullOrEmpty(definition.LocalizationKey) ? definition.Name : definition.LocalizationKey);
            return !string.IsNullOrEmpty(displayName) && displayName.ContainsIgnoreCase(searchText);
        };

        /// <summary>
        /// Looks up text in the fixed "Bellero.ScreenDesign.Localization" resource set.
        /// </summary>
        private static string Localize(string localizationKey)
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", localizationKey);
        }

        /// <summary>
        /// Needs both a non-empty selection and a selected section.
        /// </summary>
        public override bool CanDelete()
        {
            return _selectedObjects?.Count > 0 && _selectedSectionIndex >= 0;
        }

        /// <summary>
        /// All selected blocks are deleted from the selected section in one undoable command
        /// labelled with the first selected item's key. When CanDelete is false, a completed task
        /// is returned and nothing changes.
        /// </summary>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (!CanDelete())
            {
                return Task.CompletedTask;
            }

            var blockItem = (BlockItemViewModel)_selectedObjects[0];
            var command = new ScriptBlocksDeleteCommand(GetSelectedBlocks(), _selectedSectionIndex, ScreenUniqueId, blockItem.LocalizationKey, undoableAction);
            return AppContextProvider.CurrentContext.AddToUndoStack(command);
        }

        /// <summary>
        /// Accepts only block clipboard data, and rejects data whose metadata carries the
        /// text-script marker so that text-script content is not pasted as blocks.
        /// </summary>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return clipboardInfo?.ClipboardData?.ObjectType == ObjectType.Block &&
                   (clipboardInfo.ClipboardData.Metadata == null || !clipboardInfo.ClipboardData.Metadata.ContainsKey(TextScriptEditorViewModel.TextScript));
        }

        public override bool CanCopy()
        {
            return _selectedObjects?.Count > 0 && _selectedSectionIndex >= 0;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Deserializes the blocks, rejects the paste if any block is unavailable for the target,
        /// and offsets positions. It then gathers the variables, local variables and folders that
        /// came along. If there are any, a dialog decides between pasting with bindings, pasting
        /// without them, or aborting.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo == null)
            {
                return;
            }

            (List<ScriptBlock> blocks, bool hasTrigger) = await DeserializeClipboardDataAsync(clipboardInfo, cancellationToken);
            if (blocks.Count == 0)
            {
                return;
            }

            Target target = await _targetService.GetCurrentTargetAsync().ConfigureAwait(true);

            // One unavailable definition stops the whole paste and shows the "BLOCK_PASTE_FAILED"
            // notification; no block is added.
            if (blocks.Select(scriptBlock => Store.GetScriptDefinition(scriptBlock.ScriptObjectType, scriptBlock.ScriptTypeName)).Any(definition => !ScreenHelper.IsScriptBlockAvailable(definition,target.TargetDeviceInfo,_brand,IsGlobalScriptView)))
            {
                ApplicationService.StatusNotificationService.ShowNotification(new StatusNotificationInfo("BLOCK_PASTE_FAILED"));
                return;
            }

            int sectionIndex = _selectedSectionIndex;
            // Offsets apply only when a section is selected and the paste would not put a second
            // trigger into it. For example, pasting a trigger into a section that already has one
            // keeps the copied positions.
            if (sectionIndex >= 0 && (Items[sectionIndex].Section.Trigger == null || !hasTrigger))
            {
                UpdatePastePosition(blocks, sectionIndex);
            }

            VariableCopyInfo info = await GetVariableInfoFromCopiedBlocks(clipboardInfo, cancellationToken).ConfigureAwait(true);
            // Works out which folders and folder variables the paste must create and adds their
            // names to the list the dialog shows.
            FolderPostMappingInfo folderMappingInfo = CopyPasteWithBindingHelper.UpdateFolderAndVariableToCreate(info.GlobalVariableInfo.VariablesWithFolder, info.FolderInfo.NewFoldersToCreate, info.FolderInfo.ExistingFolderMapping);
            // Folder variables are put at the front of the list, ahead of the plain global
            // variables.
            info.GlobalVariableInfo.Variables.InsertRange(0, folderMappingInfo.FolderVariables);
            IEnumerable<string> globalVariableNames = info.GlobalVariableInfo.Names.Union(folderMappingInfo.VariablesNamesToAdd);
            // The dialog lists the union of global names, folder-derived names and local variable
            // names.
            globalVariableNames = globalVariableNames.Union(info.LocalVariableInfo.Names);

            // The dialog appears only when something has to be created; otherwise the method goes
            // straight to the plain paste at the end.
            if ((info.LocalVariableInfo.LocalVariables?.Any() ?? false) ||
                (info.GlobalVariableInfo.Variables?.Any() ?? false) ||
                 info.FolderInfo.NewFoldersToCreate.Any())
            {
                // OK with bindings rewrites bindings for renamed folders and pastes together with
                // the variables and folders. OK without bindings falls through to the plain paste.
                // Any other result ends the method without pasting.
                if (new CopyPasteBindingsDialogManager().ShowDialog(globalVariableNames) is CopyPasteBindingsDailogContext closeContext && closeContext.DialogResult == true)
                {
                    if (closeContext.PasteWithBindings)
                    {
                        CopyPasteWithBindingHelper.UpdateBindings(info.FolderInfo.RenamedFolderNames, blocks);
                        if (info.LocalVariableInfo.LocalVariables?.Any() ?? false)
                        {
                            CopyPasteWithBindingHelper.UpdateBindings(info.FolderInfo.RenamedFolderNames, info.LocalVariableInfo.LocalVariables);
                        }

                        if (info.GlobalVariableInfo.Variables?.Any() ?? false)
                        {
                            CopyPasteWithBindingHelper.UpdateBindings(info.FolderInfo.RenamedFolderNames, info.GlobalVariableInfo.Variables);
                        }

                        var commandWithBackup = new ScriptBlocksPasteCommand(blocks, sectionIndex, ScreenUniqueId, GetBlockLocalizationKey(blocks[0]),
                                                           info.GlobalVariableInfo.Variables, info.LocalVariableInfo.LocalVariables,
                                                           info.FolderInfo.NewFoldersToCreate);
                        // The paste with its variable backup runs inside
                        // HandleApplicationLimitAsync, which wraps the undo push.
                        await LocalVariableHelper.HandleApplicationLimitAsync(async () =>
                        {
                            return await AppContextProvider.CurrentContext.AddToUndoStack(commandWithBackup).ConfigureAwait(true);
                        }).ConfigureAwait(true);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // Blocks are pasted with null variable, local variable and folder lists, so no bound
            // objects are created.
            var commandWithoutBackup = new ScriptBlocksPasteCommand(blocks, sectionIndex, ScreenUniqueId, GetBlockLocalizationKey(blocks[0]), null, null, null);
            await AppContextProvider.CurrentContext.AddToUndoStack(commandWithoutBackup).ConfigureAwait(true);
        }

        /// <summary>
        /// Reads each extra clipboard file by object type. Types that are absent keep their empty
        /// default info objects, and other types are ignored. If a type appears more than once, the
        /// last one read is kept.
        /// </summary>
        private async Task<VariableCopyInfo> GetVariableInfoFromCopiedBlocks(ClipboardInfo clipboardInfo, CancellationToken cancellationToken)
        {
            LocalVariableCopyPasteInfo localVariablesInfo = new LocalVariableCopyPasteInfo();
            VariableCopyPasteInfo variableCopyPasteInfo = new VariableCopyPasteInfo();
            FolderCopyPasteInfo folderCopyPasteInfo = new FolderCopyPasteInfo();

            ILocalVariableService localVariableService = _serviceFactory.GetService<ILocalVariableService>(StoreInfo, ScreenUniqueId);
            foreach (KeyValuePair<ObjectType, string> keyValuePair in clipboardInfo.ManifoldClipboardFilePaths)
            {
                switch (keyValuePair.Key)
                {
                    case ObjectType.LocalVariable:
                        localVariablesInfo = await CopyPasteWithBindingHelper.GetLocalVariableToCreate(keyValuePair.Value, _serializer, localVariableService, cancellationToken).ConfigureAwait(true);
                        break;

                    case ObjectType.Variable:
                        variableCopyPasteInfo = await CopyPasteWithBindingHelper.GetVariableToCreate(keyValuePair.Value, _serializer, _variableService, cancellationToken).ConfigureAwait(true);
                        break;

                    case ObjectType.VariableFolder:
                        folderCopyPasteInfo = await CopyPasteWithBindingHelper.GetVariableFolderToCreate(keyValuePair.Value, _serializer, _variableService, cancellationToken).ConfigureAwait(true);
                        break;
                    default:
                        break;
                }
            }

            return new VariableCopyInfo(localVariablesInfo, variableCopyPasteInfo, folderCopyPasteInfo);
        }

        /// <summary>
        /// Streams the blocks from the clipboard file, honouring cancellation, and records whether
        /// any of them is a trigger.
        /// </summary>
        private async Task<(List<ScriptBlock> blocks, bool hasTrigger)> DeserializeClipboardDataAsync(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            var blocks = new List<ScriptBlock>();
            bool hasTrigger = false;
            await foreach (ScriptBlock p in _serializer.DeserializeAllNonBlockingAsync<ScriptBlock>(clipboardInfo.ClipboardFilePath).ConfigureAwait(true).WithCancellation(cancellationToken))
            {
                blocks.Add(p);
                if (p.ScriptObjectType == ScriptBlockType.Trigger)
                {
                    hasTrigger = true;
                }
            }

            return (blocks, hasTrigger);
        }

        /// <summary>
        /// Example: the first paste into section 3 after a Copy shifts every block by 32 on both
        /// axes, the second by 64 and the third by 96.
        /// </summary>
        private void UpdatePastePosition(List<ScriptBlock> blocks, int sectionIndex)
        {
            if (!_sectionPasteCounter.TryGetValue(sectionIndex, out int pasteCount))
            {
                pasteCount = 1;
            }
            else
            {
                ++pasteCount;
            }

            _sectionPasteCounter[sectionIndex] = pasteCount;

            blocks.ForEach(block =>
            {
                block.Left += PasteOffset * pasteCount;
                block.Top += PasteOffset * pasteCount;
            });
        }

        /// <summary>
        /// Clearing the paste counters makes the next paste start again at one offset step. Besides
        /// the block backup it gathers the defined variable and folder bindings and the expression
        /// constant and property bindings of every selected block. These are passed on so that the
        /// backup also carries the variables they refer to.
        /// </summary>
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            _sectionPasteCounter.Clear();
            IList<ScriptBlock> blocks = GetSelectedBlocks();
            var backupData = ScriptBlockUndoHelper.Backup(ScreenUniqueId, blocks);
            List<BindingValue> variablebindingValues = new List<BindingValue>();
            List<BindingValue> localVariablebindingValues = new List<BindingValue>();
            ILocalVariableService localVariableService = _serviceFactory.GetService<ILocalVariableService>(StoreInfo, ScreenUniqueId);
            // Copy cannot proceed without local variable lookups, so a missing service is an error
            // rather than an empty result.
            if (localVariableService == null)
            {
                throw new InvalidOperationException("ILocalVariableService cannot be null");
            }

            foreach (ScriptBlock block in blocks)
            {
                var bindingValues = block.EnumerateAllBoundProperties().Select(v => v.Item2).ToList();
                if (bindingValues.Any())
                {
                    // Variable and folder bindings go to the global list, expression bindings to
                    // the local list, and undefined bindings are dropped from both.
                    variablebindingValues.AddRange(bindingValues.Where(v => (v.BindingType == BindingType.Variable || v.BindingType == BindingType.VariableFolder) && !v.IsUndefined));
                    localVariablebindingValues.AddRange(bindingValues.Where(v => (v.BindingType == BindingType.ExpressionConstant || v.BindingType == BindingType.ExpressionProperty) && !v.IsUndefined));
                }
            }

            List<BackupData> manifoldData = await CopyPasteWithBindingHelper.CreateManifoldBackupData(backupData, localVariablebindingValues, variablebindingValues,
                                                                                          _variableService, localVariableService, cancellationToken).ConfigureAwait(true);
            return new ManifoldBackupData(backupData, manifoldData);
        }

        /// <summary>
        /// Public entry point that rejects a null item; it evaluates conditions against stored
        /// values rather than the block's local properties.
        /// </summary>
        public Task ApplyConditionsAsync(BlockItemViewModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            return ApplyConditionsAsync(item, false);
        }

        /// <summary>
        /// Builds the object identity from the block, and optionally its live properties, and asks
        /// the condition checker which property actions apply. Every editor is reset to visible,
        /// editable and full enum list first, so restrictions from conditions that no longer hold
        /// are removed. Null actions leave the editors reset.
        /// </summary>
        private async Task ApplyConditionsAsync(BlockItemViewModel item, bool createLocalProperties)
        {
            ScriptBlock block = item.Block;
            var objectInfo = new ObjectInfo(block.Type, block.SubType, block.UniqueId, ScreenUniqueId);

            if (createLocalProperties)
            {
                objectInfo.Properties = new PropertyInfoCollectionWrapper(block, ScreenUniqueId);
            }

            PropertyConditionActionsCollection propertyActions = await _conditionChecker.GetActionsToPerformAsync(objectInfo, StoreInfo).ConfigureAwait(true);
            // The reset runs after the await and before the null check, so it happens even when no
            // actions come back.
            ResetPropertyItems(item);
            if (propertyActions == null)
            {
                return;
            }

            propertyActions.ForEach(a => ApplyActions(item, a));
        }

        private static void ResetPropertyItems(BlockItemViewModel item)
        {
            item.PropertyEditors.ForEach(propertyItem =>
                                         {
                                             propertyItem.IsEditable = true;
                                             propertyItem.IsVisible = true;
                                             if (propertyItem is BlockEnumPropertyItem enumPropertyItem)
                                             {
                                                 enumPropertyItem.SupportedEnums = enumPropertyItem.EnumDefinition.ValueDefinitions;
                                             }
                                         });
        }

        /// <summary>
        /// Actions for properties that have no editor on this block are ignored.
        /// </summary>
        private static void ApplyActions(BlockItemViewModel item, PropertyConditionActions action)
        {
            BlockPropertyItem propertyItem = item.PropertyEditors.FirstOrDefault(i => i.Property.FullName == action.PropertyFullName);
            if (propertyItem == null)
            {
                return;
            }

            ScriptBlockHelper.ApplyActionsForBlockItems(propertyItem, action);
        }

        /// <summary>
        /// Flips the global flag and pushes it onto every block, overriding any per-block comment
        /// visibility.
        /// </summary>
        private void OnToggleCommentsVisibility(RequestIntelliSenseItemsEventArgs obj)
        {
            ShowAllComments = !ShowAllComments;
            Items.SelectMany(i => i).ForEach(b => b.ShowComment = ShowAllComments);
        }

        private void OnToggleSectionIndexVisibility(RequestIntelliSenseItemsEventArgs obj)
        {
            IsSectionIndexVisible = !IsSectionIndexVisible;
        }

        /// <summary>
        /// Non-block sections are ignored. The service creates copies, and each copy is added at
        /// once to the section and to e.Copies, with conditions read from its own properties. These
        /// entries are temporary and are not part of any undo command.
        /// </summary>
        private void OnRequestCreateCopy(RequestCreateCopyEventArgs e)
        {
            if (e.SectionItem is not BlockSectionItemViewModel section)
            {
                return;
            }

            List<ScriptBlock> blocks = e.BlockItemsToCopy.OfType<BlockItemViewModel>().Select(b => b.Block).ToList(e.BlockItemsToCopy.Count);
            e.CopyTask = CopyAsync();
            return;

            async Task CopyAsync()
            {
                IList<ScriptBlock> result = ScriptService.CreateCopy(blocks);
                foreach (ScriptBlock block in result)
                {
                    BlockItemViewModel blockItem = ItemFactory.CreateItem(block);
                    e.Copies.Add(blockItem);
                    section.Add(blockItem);
                    await ApplyConditionsAsync(blockItem, true).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Removes the listed blocks from the section view model only, with no script service call
        /// and no undo entry; this is how temporary copies are cleared.
        /// </summary>
        private void OnRequestRemoveTempBlocks(RequestRemoveTempBlocksEventArgs e)
        {
            Items[e.SectionIndex].RemoveAll(b => e.Blocks.Contains(b));
        }

        /// <summary>
        /// Cancelled moves do nothing. After the move command completes, the moved section at its
        /// new index becomes the current element.
        /// </summary>
        private async void OnExecuteItemMove(ItemMovingEventArgs e)
        {
            if (e.Canceled)
            {
                return;
            }

            UndoCommand command = new ScriptSectionMoveCommand(ScreenUniqueId, e.SourceIndex, e.TargetIndex);
            await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            CurrentElementInfo = new CurrentElementInfo(e.TargetIndex, null);
        }

        /// <summary>
        /// Nothing happens when the store is not open. A focused view clears the global selection.
        /// Each activation loads or reloads blocks. On the first activation only, the editor
        /// registers itself as the current block editor and replays queued navigation.
        /// </summary>
        protected override async void OnActivate()
        {
            base.OnActivate();
            if (!IsStoreOpened())
            {
                return;
            }

            if (IsFocusedView)
            {
                AppContextProvider.SelectionContext.Clear();
            }

            await LoadScriptBlocksAsync().ConfigureAwait(true);
            if (IsActivatedAtleastOnce)
            {
                return;
            }

            ScreenDesignContext.Instance.SetCurrentBlockEditor(new BlockEditorContext(this));

            // Handle any queued navigation
            if (_pendingNavigation is not null)
            {
                NavigateToObjects(_pendingNavigation);
                _pendingNavigation = null;
            }
        }

        /// <summary>
        /// Only a real close does work: the sections opened for edit are saved with EndEdit when
        /// the store is open, and the current block editor registration is then cleared.
        /// </summary>
        protected override async void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (!close)
            {
                return;
            }

            if (IsStoreOpened())
            {
                await ScriptService.SaveAsync(new ScriptSaveOptions { EndEdit = true }).ConfigureAwait(true);
            }

            ScreenDesignContext.Instance.SetCurrentBlockEditor(null);
        }

        /// <summary>
        /// Swaps the Properties tool for the ToolBox, then marks blocks as loaded once the first
        /// load completes so that queued navigation can be resolved.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();
            ApplicableGlobalTools.Remove(GlobalView.Properties);
            ApplicableGlobalTools.Add(GlobalView.ToolBox);
            await LoadScriptBlocksAsync();
            _blocksLoaded = true;
        }

        /// <summary>
        /// Queues the request while blocks are not loaded. Otherwise only the first identifier is
        /// used: a section identifier selects that section, a screen identifier is looked up as a
        /// section by id, and anything else selects the block and its section. Unknown ids leave
        /// CurrentElementInfo unchanged.
        /// </summary>
        private void NavigateToObjects(IList<NavigationObjectIdentifier> itemsToSelect)
        {
            if (!_blocksLoaded)
            {
                _pendingNavigation = itemsToSelect;
                return;
            }

            NavigationObjectIdentifier nav = itemsToSelect?.FirstOrDefault();

            if (nav is null)
            {
                return;
            }

            if (nav is SectionIdentifier sectionIdentifier)
            {
                CurrentElementInfo = new CurrentElementInfo(sectionIdentifier.SectionIndex, null);
            }
            else if (nav.ObjectType == ObjectType.Screen)
            {
                // This screen's own id needs no selection; other screen ids are resolved through
                // the cached sections.
                if (ScreenUniqueId == nav.UniqueId)
                {
                    return;
                }

                IScriptSection section = _sections.TryGetSection(nav.UniqueId);
                if (section == null)
                {
                    return;
                }

                CurrentElementInfo = new CurrentElementInfo(section.Index, null);
            }
            else
            {
                BlockItemViewModel block = Items.TryGetItem(nav.UniqueId);
                if (block?.SectionItem == null)
                {
                    return;
                }

                CurrentElementInfo = new CurrentElementInfo(block.SectionItem.Index, block.UniqueId);
            }
        }

        /// <summary>
        /// Navigation is resolved or queued synchronously, so the returned task is already
        /// complete.
        /// </summary>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            NavigateToObjects(arg.ObjectsToNavigate);
            return Task.CompletedTask;
        }

        /// <summary>
        /// An empty id list answers false without calling the service.
        /// </summary>
        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            return ids.Any() ? DoesObjectsExistOverrideCoreAsync(ids) : Task.FromResult(false);
        }

        /// <summary>
        /// True only when the service returns exactly as many blocks as ids were asked for. For
        /// example, 3 ids with 2 found gives false.
        /// </summary>
        private async Task<bool> DoesObjectsExistOverrideCoreAsync(IList<Guid> ids)
        {
            if (!ids.Any())
            {
                return false;
            }

            IList<ScriptBlock> result = await ScriptService.GetByIdsAsync(ids).ConfigureAwait(true);
            return result.Count == ids.Count;
        }

        /// <summary>
        /// Only Block entries are looked up, and only in the cached sections. An empty array is
        /// returned when there is no input or nothing has been loaded.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            return objectInfo != null && objectInfo.Count > 0 && _sections?.Count > 0
                           ? Task.FromResult((IList<PropertyObject>)objectInfo.Where(o => o.Type == ObjectType.Block).Select(o => _sections.TryGetObject(o.UniqueId)).ToList())
                           : Task.FromResult((IList<PropertyObject>)Array.Empty<PropertyObject>());
        }

        /// <summary>
        /// Throws on null. Otherwise true for changes to blocks on this screen.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            return objectModifiedEventArgs.ScreenUniqueId == ScreenUniqueId &&
                   objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Block);
        }

        /// <summary>
        /// Comment edits go through the same undoable patch command as property edits, with
        /// "COMMENT" as the property label key.
        /// </summary>
        public Task<bool> SetCommentAsync(ScriptBlock block, string comment)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            ScriptBlockDefinition definition = Store.GetScriptDefinition(block.ScriptObjectType, block.ScriptTypeName);
            string beforeValue = block.Comment;
            string localizationKey = string.IsNullOrEmpty(definition.LocalizationKey) ? definition.Name : definition.LocalizationKey;
            UndoCommand command = new ScriptBlockPatchCommand(ScreenUniqueId, block, nameof(ScriptBlock.Comment), beforeValue, comment, localizationKey, "COMMENT");
            return AppContextProvider.CurrentContext.AddToUndoStack(command);
        }

        /// <summary>
        /// Only ApplyPatchParams is handled; other parameter types yield a null command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return patchParams is ApplyPatchParams setValueParams
                       ? CreatePatchCommandCoreAsync(setValueParams)
                       : Task.FromResult((UndoCommand)null);
        }

        /// <summary>
        /// Uses only the first object. A new value that is a BindingInfo is completed with this
        /// block as target, and an existing BindingValue is converted to a BindingInfo, so undo and
        /// redo both carry bindings in the same form. The block and property localization keys fall
        /// back to their names.
        /// </summary>
        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            PropertyObject item = setValueParams.Objects[0];
            string propertyFullName = setValueParams.PropertyFullName;
            object currentValue = setValueParams.GetValue(item.UniqueId);
            var block = (ScriptBlock)item;
            if (currentValue is BindingInfo bindingInfo)
            {
                UpdateBindingInfo(block, bindingInfo, propertyFullName);
            }

            ScriptBlockDefinition definition = Store.GetScriptDefinition(block.ScriptObjectType, block.ScriptTypeName);
            object beforeValue = block.GetValue(propertyFullName);
            if (beforeValue is BindingValue bindingValue)
            {
                beforeValue = ToBindingInfo(block, bindingValue, propertyFullName);
            }

            PropertyDefinition propertyDefinition = definition.Properties[propertyFullName];
            string localizationKey = string.IsNullOrEmpty(definition.LocalizationKey) ? definition.Name : definition.LocalizationKey;
            string propertyLocalizationKey = string.IsNullOrEmpty(propertyDefinition.LocalizationKey) ? propertyDefinition.PropertyName : propertyDefinition.LocalizationKey;
            return Task.FromResult((UndoCommand)new ScriptBlockPatchCommand(ScreenUniqueId, block, propertyFullName, beforeValue, currentValue, localizationKey, propertyLocalizationKey));
        }

        /// <summary>
        /// Only the text and binding type are taken from the stored value; target details are
        /// filled by UpdateBindingInfo.
        /// </summary>
        private object ToBindingInfo(ScriptBlock block, BindingValue bindingValue, string propertyFullName)
        {
            var bindingInfo = new BindingInfo { BindingText = bindingValue.BindingText, Mode = BindingMode.TwoWay, Type = bindingValue.BindingType };
            UpdateBindingInfo(block, bindingInfo, propertyFullName);
            return bindingInfo;
        }

        /// <summary>
        /// Points the binding at this block and property on this screen, with the screen as the
        /// only parent, and sets TwoWay mode.
        /// </summary>
        private void UpdateBindingInfo(ScriptBlock block, BindingInfo bindingInfo, string propertyFullName)
        {
            bindingInfo.Mode = BindingMode.TwoWay;
            bindingInfo.ObjectType = block.Type;
            bindingInfo.ScreenId = ScreenUniqueId;
            bindingInfo.TargetParentIds = new[] { ScreenUniqueId };
            bindingInfo.SubType = block.SubType;
            bindingInfo.TargetId = block.UniqueId;
            bindingInfo.TargetObjectFullName = block.GetDisplayName();
            bindingInfo.TargetPropertyFullName = propertyFullName;
        }

        /// <summary>
        /// The finalizer runs the same release as Dispose, which disposes the subscription token
        /// regardless of the disposing flag.
        /// </summary>
        ~BlockEditorViewModelBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Setting the token to null after disposing it makes repeated calls harmless.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _eventToken?.Dispose();
            _eventToken = null;
        }

        /// <summary>
        /// Bundles the three results of GetVariableInfoFromCopiedBlocks so that Paste can pass them
        /// on together.
        /// </summary>
        private sealed class VariableCopyInfo
        {
            public VariableCopyInfo(LocalVariableCopyPasteInfo localVariables, VariableCopyPasteInfo globalVariables, FolderCopyPasteInfo folders)
            {
                LocalVariableInfo = localVariables;
                GlobalVariableInfo = globalVariables;
                FolderInfo = folders;
            }

            public LocalVariableCopyPasteInfo LocalVariableInfo { get; }

            public VariableCopyPasteInfo GlobalVariableInfo { get; }

            public FolderCopyPasteInfo FolderInfo { get; }
        }
    }
}
