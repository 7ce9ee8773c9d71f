/*
 * Main part of the screen-design explorer view model: it holds the injected services, the root
 * child collection and the limits shared with the operations part. The constructor resolves the
 * services, registers with the screen-design mediator and subscribes to layout and move events.
 * Model notifications are applied in the order delete, add, property change, batch update.
 * Mediator messages create screens, folders and content folders or move items. Drag and drop is
 * validated and turned into move commands, and navigation view keys are mapped to and from tree
 * nodes. Every change is sent through the undo stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.TextScripting;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.TextScripting;
using Bellero.UI.Shared.Interfaces;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public partial class ScreenDesignExplorerItemViewModel : ExplorerItemViewModelBase, IProjectExplorerItemViewModel,
        ISupportsClearDataOnProjectClose, IScreenDesignMediatorComponent, IRequiresObjectModifiedNotification,
        IScreenAssociated
    {
        /// <summary>
        /// Metadata keys written to and read from clipboard backup data.
        /// </summary>
        private const string MinId = "MinId";
        private const string HasFolder = "HasFolder";
        private const string StringMaxFolderDepth = "MaxFolderDepth";
        /// <summary>
        /// Maximum folder nesting on the screens side; the contents side allows one level less.
        /// </summary>
        private const int FolderLevelLimit = 2;
        /// <summary>
        /// Upper bound for screen-folder icon row and column counts.
        /// </summary>
        private const int TEN = 10;
        private readonly IApplicationService _applicationService;
        private readonly ObservableCollection<ExplorerItemBase> _children;
        private readonly IPatchFactory _patchFactory;
        private readonly IScreenDesignService _service;
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// Start id chosen in the BeforePaste dialog and read by the next Paste.
        /// </summary>
        private int _startPasteId;
        private readonly IEventManager _eventManager;

        /// <summary>
        /// Item types that may share a multi-selection with a different type.
        /// </summary>
        private static readonly HashSet<ScreenDesignExplorerItemType> MultipleItemSelectionSupportedTypes = new()
        {
            ScreenDesignExplorerItemType.Screen,
            ScreenDesignExplorerItemType.Folder,
            ScreenDesignExplorerItemType.Content,
            ScreenDesignExplorerItemType.ContentFolder
        };

        /// <summary>
        /// Object types that make OnObjectModifiedAsync react and that UpdateOnAdd/UpdateOnDelete
        /// accept.
        /// </summary>
        private static readonly HashSet<ObjectType> AddDeleteSupportedTypes = new()
        {
            ObjectType.Folder,
            ObjectType.MasterScreen,
            ObjectType.Panel,
            ObjectType.ContentFolder,
            ObjectType.Content
        };


        /// <summary>
        /// Throws when any required service cannot be resolved. Mediator registration and the event
        /// subscriptions bind this instance to the handlers in the operations part.
        /// </summary>
        public ScreenDesignExplorerItemViewModel(IUIServiceProvider uiServiceProvider,
            IServiceClientFactory serviceClientFactory) : base(uiServiceProvider)
        {
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));

            _service = serviceClientFactory.GetInstance<IScreenDesignService>();
            if (_service is null)
            {
                throw Exceptions.InvalidOperation("ScreenDesignService is not initialized.");
            }

            _applicationService = uiServiceProvider.Resolve<IApplicationService>();
            if (_applicationService is null)
            {
                throw Exceptions.InvalidOperation("IApplicationService is not initialized.");
            }

            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory is null)
            {
                throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            }

            _children = new ObservableCollection<ExplorerItemBase>();

            ScreenDesignConcreteMediator.RegisterAsMediatorComponent(this);

            _eventManager = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IEventManager>();

            _eventManager.Subscribe<LayoutTypeChangedEventArgs>(OnRootLayoutTypeChanged);
            _eventManager.Subscribe<ScreenExplorerMovedEventArgs>(OnScreenExplorerItemMoved);
        }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TREE_HEADER_SCREENDESIGN");

        public override string IconName => "ScreenDesign";

        public override IList<ExplorerItemBase> Children => _children;

        /// <summary>
        /// Null when the parent is not a project explorer manager.
        /// </summary>
        public override StoreInfo StoreInfo => (Parent as IProjectExplorerViewModelManager)?.StoreInfo;

        /// <summary>
        /// Read from the ScreenDesignUniverseOrder app setting; 0 when it is missing or not a
        /// number.
        /// </summary>
        public int OrderId => GetOrderId();

        private ScriptMode ScriptMode => ScriptModeConfiguration.IsTextScriptMode ? ScriptMode.Text : ScriptMode.Blockly;

        /// <summary>
        /// Ignores notifications that contain none of the supported types. Deletes are applied
        /// first, then adds, then property changes; batch updates are handled the same way as
        /// property changes.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs?.ObjectTypes == null ||
                !objectModifiedEventArgs.ObjectTypes.Any(AddDeleteSupportedTypes.Contains))
            {
                return;
            }

            var deleteChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Delete);
            if (deleteChanges != null)
            {
                UpdateOnDelete(deleteChanges);
            }

            var addChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Add);
            if (addChanges != null)
            {
                await UpdateOnAddAsync(addChanges).ConfigureAwait(true);
            }

            var propertyChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.PropertyChanged);
            if (propertyChanges != null)
            {
                await UpdateOnPropertyChangeAsync(propertyChanges).ConfigureAwait(true);
            }

            var rangeChanges = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.UpdateBatch);
            if (rangeChanges != null)
            {
                await UpdateOnPropertyChangeAsync(rangeChanges).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Screen of the last selected item when it is screen-associated; otherwise Guid.Empty.
        /// </summary>
        public Guid ScreenUniqueId => Parent?.SelectedItems?.LastOrDefault() is IScreenAssociated screenAssociated
            ? screenAssociated.ScreenUniqueId
            : Guid.Empty;

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions. It acts on
        /// the last selected screen-design item: dialog contexts create a screen, panel or folder
        /// inside that item's folder. String messages create a content folder or move the item.
        /// </summary>
        public async void ScreenDesignMessageFromMediator(object message)
        {
            if (message is null)
            {
                return;
            }

            var selectedItem = Parent.SelectedItems.LastOrDefault();
            if (selectedItem is not IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                return;
            }

            switch (message)
            {
                case NewPanelDialogContext context:
                    await CreateNewScreenOrPanelAsync(screenDesignExplorerItem, context.LayoutType, context.PanelId,
                        screenDesignExplorerItem.GetSelectedFolder()).ConfigureAwait(true);
                    break;
                case NewFolderDialogContext folderDialogContext:
                    await CreateNewFolder(screenDesignExplorerItem, folderDialogContext.NavigationType,
                        screenDesignExplorerItem.GetSelectedFolder()).ConfigureAwait(true);
                    break;
                case "NewContentFolder":
                    await CreateNewContentFolderAsync(screenDesignExplorerItem, screenDesignExplorerItem.GetSelectedFolder()).ConfigureAwait(true);
                    break;
                case "MoveUp":
                    // MoveItemAsync is async void, so this case returns before the move finishes.
                    MoveItemAsync(selectedItem,
                        ScreenHelper.GetTargetExplorerItemForMove(selectedItem, false));
                    break;
                case "MoveDown":
                    MoveItemAsync(selectedItem,
                        ScreenHelper.GetTargetExplorerItemForMove(selectedItem, true));
                    break;
            }
        }


        public void ClearData()
        {
            _children.Clear();
        }

        public override bool CanDrag(ExplorerItemBase source)
        {
            return !TextScriptProcessingStatus.IsProcessingScript;
        }

        /// <summary>
        /// Content targets accept contents, and accept content folders only when the target sits
        /// directly under the contents root. Content folders and the contents root accept only
        /// contents. On the screens side screens may go anywhere. Folders may go next to items
        /// directly under the screens root, or into a top-level folder when they have no subfolder
        /// and are not that folder. Example: a folder with a subfolder dropped beside a screen
        /// inside a folder is refused.
        /// </summary>
        public override bool CanDrop(ExplorerItemBase source, ExplorerItemBase target, int dropIndex = -1)
        {
            if (TextScriptProcessingStatus.IsProcessingScript)
            {
                return false;
            }

            if (source is null || target is null)
            {
                return false;
            }

            if (!source.CanDrag())
            {
                return false;
            }

            if (source is not IScreenDesignExplorerItem draggedItem)
            {
                return false;
            }

            if (target is not IScreenDesignExplorerItem droppedItem)
            {
                return false;
            }

            if (draggedItem.ObjectId == droppedItem.ObjectId)
            {
                return false;
            }

            switch (droppedItem.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.Content:

                    return draggedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content
                           || draggedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.ContentFolder &&
                           droppedItem.Parent is ContentsFolderExplorerItem;
                case ScreenDesignExplorerItemType.ContentsFolder:
                case ScreenDesignExplorerItemType.ContentFolder:
                    return draggedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content;
                case ScreenDesignExplorerItemType.MasterScreen:
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.ScreensFolder:
                    if (draggedItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Screen)
                    {
                        return true;
                    }

                    if (draggedItem.ScreenDesignExplorerItemType != ScreenDesignExplorerItemType.Folder)
                    {
                        return false;
                    }

                    if (target.Parent is ScreensFolderExplorerItem)
                    {
                        return true;
                    }

                    if (target.Parent is not FolderExplorerItem { Parent: ScreensFolderExplorerItem } parentFolder ||
                        source.Children.Any(x => x is FolderExplorerItem))
                    {
                        return false;
                    }

                    return draggedItem.ObjectId != parentFolder.ObjectId;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Dropping on a content folder moves the item into it; any other target moves it after the
        /// target.
        /// </summary>
        public override void Drop(ExplorerItemBase source, ExplorerItemBase target, int dropIndex = -1)
        {
            MoveItemAsync(source, new MoveTargetInfo(target, target is not ContentFolderExplorerItem));
        }

        /// <summary>
        /// A drop on the screens or contents root becomes a null target id, which the move event
        /// later treats as the start of that root. Content-side items take the content move path
        /// and all others the screen path.
        /// </summary>
        private async void MoveItemAsync(ExplorerItemBase source, MoveTargetInfo targetInfo)
        {
            if (targetInfo is null)
            {
                return;
            }

            if (source is not IScreenDesignExplorerItem draggedItem)
            {
                return;
            }

            if (targetInfo.Target is not IScreenDesignExplorerItem droppedItem)
            {
                return;
            }

            if (source.Parent is not ExplorerItemBase)
            {
                return;
            }

            var targetId = droppedItem.ObjectId;
            if (targetInfo.Target.Equals(_children[0]) || targetInfo.Target.Equals(_children[1]))
            {
                targetId = null;
            }
            else if (targetInfo.Target.Parent is not ExplorerItemBase)
            {
                return;
            }

            if (draggedItem.NavigationRootFolderType == NavigationRootFolderType.Contents)
            {
                await MoveContentItemAsync(source, targetId, targetInfo.IsMoveAfterTarget).ConfigureAwait(true);
                return;
            }

            await MoveScreenItemAsync(source, targetId).ConfigureAwait(true);
        }

        /// <summary>
        /// The previous sibling id (Guid.Empty for a sibling without an id) goes to the command.
        /// When the target already is that sibling, the item would not move and no command is
        /// created. Example: the first item dropped on its own root has previous sibling null and
        /// target null. Only screens and folders are handled here.
        /// </summary>
        private async Task MoveScreenItemAsync(ExplorerItemBase source, Guid? targetId)
        {
            Guid? sourcePreviousSibling = null;
            if (source.Parent is ExplorerItemBase parent)
            {
                var sourceIndex = parent.Children.IndexOf(source);
                if (sourceIndex == -1)
                {
                    return;
                }

                if (sourceIndex > 0)
                {
                    if (parent.Children.ElementAt(sourceIndex - 1) is IScreenDesignExplorerItem sourcePreviousSibblingItem)
                    {
                        sourcePreviousSibling = sourcePreviousSibblingItem.ObjectId ?? Guid.Empty;
                    }
                }
            }

            if (targetId == sourcePreviousSibling)
            {
                return;
            }

            switch (source)
            {
                case ScreenExplorerItem screenItem:
                    {
                        var commandArgs = new MoveCommandArgs(screenItem.ObjectId.GetValueOrDefault(), screenItem.Name, screenItem.Order, sourcePreviousSibling, targetId, _service, _serviceClientFactory, StoreInfo, _patchFactory);
                        await ExecuteUndoableCommand(new ScreenItemMoveCommand(commandArgs, _eventManager)).ConfigureAwait(true);
                        break;
                    }

                case FolderExplorerItem folderItem:
                    {
                        var commandArgs = new MoveCommandArgs(folderItem.ObjectId.GetValueOrDefault(), folderItem.Name, folderItem.Order, sourcePreviousSibling, targetId, _service, _serviceClientFactory, StoreInfo, _patchFactory);
                        await ExecuteUndoableCommand(new ScreenItemMoveCommand(commandArgs, _eventManager)).ConfigureAwait(true);
                        break;
                    }
            }
        }


        /// <summary>
        /// For the first item in a content folder, the folder itself counts as the previous sibling
        /// and the move is flagged as a move to the start. A target equal to that sibling is a
        /// no-op when it would put the item back at the start, or when the sibling is a content
        /// item. Content folders never pass the start flag.
        /// </summary>
        private async Task MoveContentItemAsync(ExplorerItemBase source, Guid? targetId,
            bool isMoveAfterTarget)
        {
            IScreenDesignExplorerItem? sourcePreviousSibling = null;
            var isContentsMoveToStart = false;
            if (source.Parent is ExplorerItemBase parent)
            {
                var sourceIndex = parent.Children.IndexOf(source);
                switch (sourceIndex)
                {
                    case > 0:
                        {
                            if (parent.Children.ElementAt(sourceIndex - 1) is IScreenDesignExplorerItem sourcePreviousSiblingItem)
                            {
                                sourcePreviousSibling = sourcePreviousSiblingItem;
                            }

                            break;
                        }
                    case -1:
                        return;
                    case 0 when parent is ContentFolderExplorerItem contentFolderItem:
                        sourcePreviousSibling = contentFolderItem;
                        isContentsMoveToStart = true;
                        break;
                }
            }

            Guid? sourcePreviousSiblingId = sourcePreviousSibling is null
                ? null
                : sourcePreviousSibling.ObjectId.GetValueOrDefault();
            if (targetId == sourcePreviousSiblingId)
            {
                if (isContentsMoveToStart && !isMoveAfterTarget)
                {
                    return;
                }

                if (sourcePreviousSibling?.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content)
                {
                    return;
                }
            }

            switch (source)
            {
                case ContentExplorerItem contentItem:
                    {
                        var commandArgs = new MoveCommandArgs(contentItem.ObjectId.GetValueOrDefault(), contentItem.Name, contentItem.Order, sourcePreviousSiblingId, targetId, _service, _serviceClientFactory, StoreInfo, _patchFactory);
                        await ExecuteUndoableCommand(new ContentItemMoveCommand(commandArgs, _eventManager, isMoveAfterTarget, isContentsMoveToStart)).ConfigureAwait(true);
                        break;
                    }

                case ContentFolderExplorerItem contentFolderItem:
                    {
                        var commandArgs = new MoveCommandArgs(contentFolderItem.ObjectId.GetValueOrDefault(), contentFolderItem.Name, contentFolderItem.Order, sourcePreviousSiblingId, targetId, _service, _serviceClientFactory, StoreInfo, _patchFactory);
                        await ExecuteUndoableCommand(new ContentItemMoveCommand(commandArgs, _eventManager, isMoveAfterTarget, false)).ConfigureAwait(true);
                        break;
                    }
            }
        }

        private static int GetOrderId() =>
            ConfigurationManager.AppSettings["ScreenDesignUniverseOrder"].TryParseToInt32OrDefault(0);

        /// <summary>
        /// Maps the node type to a view key and object type. The contents root navigates as a
        /// ContentFolder object, and the keypad root carries no object.
        /// </summary>
        protected override NavigateToViewEventArgs? CreateNavigationEventArgsOverride(ExplorerItemBase explorerItem)
        {
            if (explorerItem is not IScreenDesignExplorerItem screenDesignExplorerItem)
            {
                return null;
            }

            switch (screenDesignExplorerItem.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.ScreensFolder:
                    return CreateArg("ScreensRootFolder", ObjectType.ScreenFolder, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.MasterScreen:
                    return CreateArg("ScreenExplorer", ObjectType.MasterScreen, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.Screen:
                    return CreateArg("ScreenExplorer", ObjectType.Panel, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.Content:
                    return CreateArg("ContentExplorer", ObjectType.Content, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.Folder:
                    return CreateArg("Folder", ObjectType.Folder, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.ContentsFolder:
                    return CreateArg("ContentsRootFolder", ObjectType.ContentFolder, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.ContentFolder:
                    return CreateArg("ContentFolder", ObjectType.ContentFolder, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.GlobalScripts:
                    return CreateArg("GlobalScriptExplorer", ObjectType.GlobalScript, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.SystemNumericKeypad:
                    return CreateArg("NumericKeyPadExplorer", ObjectType.Numpad, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.SystemStringKeypad:
                    return CreateArg("StringKeyPadExplorer", ObjectType.Stringpad, screenDesignExplorerItem.ObjectId.GetValueOrDefault());
                case ScreenDesignExplorerItemType.KeypadFolder:
                    return new NavigateToViewEventArgs("KeyPadRootFolder", null);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Panels, contents, master screens and global scripts carry their own id as the screen id;
        /// other types carry none.
        /// </summary>
        private static NavigateToViewEventArgs CreateArg(string viewKey, ObjectType type, Guid objectId)
        {
            Guid? screenUniqueId = type is ObjectType.Panel or ObjectType.Content or ObjectType.MasterScreen or ObjectType.GlobalScript ? objectId : null;
            return new NavigateToViewEventArgs(viewKey, screenUniqueId)
            {
                ObjectsToNavigate = { new NavigationObjectIdentifier(type, null, objectId, screenUniqueId, null) }
            };
        }

        /// <summary>
        /// Root view keys match their root node by class; all other keys are handled in
        /// GetMatchingExplorerItems.
        /// </summary>
        protected override Task<IList<ExplorerItemBase>> GetMatchingExplorerItemsOverride(
            NavigateToViewEventArgs? arg)
        {
            IList<ExplorerItemBase> matchingItems = new List<ExplorerItemBase>();
            var explorerItems = FlattenChildrenOfType<ExplorerItemBase>(_children);

            if (arg == null)
            {
                return Task.FromResult(matchingItems);
            }

            switch (arg.ViewKey)
            {
                case "ScreensRootFolder":
                    matchingItems.Add(explorerItems.FirstOrDefault(x => x is ScreensFolderExplorerItem));
                    break;
                case "ContentsRootFolder":
                    matchingItems.Add(explorerItems.FirstOrDefault(x => x is ContentsFolderExplorerItem));
                    break;
                case "KeyPadRootFolder":
                    matchingItems.Add(explorerItems.FirstOrDefault(x => x is SystemKeypadFolderExplorerItem));
                    break;
                default:
                    return GetMatchingExplorerItems(arg, matchingItems, explorerItems);
            }

            return Task.FromResult(matchingItems);

        }

        /// <summary>
        /// Object views match nodes by the id of the first navigation object. Editor views match by
        /// the screen id, so every node of that screen matches. Unknown keys match nothing.
        /// </summary>
        private static Task<IList<ExplorerItemBase>> GetMatchingExplorerItems(NavigateToViewEventArgs arg,
            IList<ExplorerItemBase> matchingItems, IEnumerable<ExplorerItemBase> explorerItems)
        {
            switch (arg.ViewKey)
            {
                case "GlobalScriptsRootFolder":
                case "Folder":
                case "ContentFolder":
                case "ScreenExplorer":
                case "ContentExplorer":
                case "GlobalScriptExplorer":
                case "StringKeyPadExplorer":
                case "NumericKeyPadExplorer":
                    matchingItems.AddRange(explorerItems.Where(x =>
                        x is IScreenDesignExplorerItem explorerItem && explorerItem.ObjectId.Equals((arg.ObjectsToNavigate)
                            .First().UniqueId)));
                    break;
                case "BlockEditorView":
                case "TextScriptEditorView":
                case "ScreenView":
                case "LocalVariableView":
                    matchingItems.AddRange(explorerItems.Where(x =>
                        x is IScreenDesignExplorerItem explorerItem &&
                        explorerItem.ObjectId == arg.ScreenUniqueId));
                    break;
                default:
                    return Task.FromResult(matchingItems);
            }

            return Task.FromResult(matchingItems);
        }

        /// <summary>
        /// Navigation object types need a non-empty id list whose ids are all known to the service.
        /// The screens root and the keypads always count as present, and every other type as
        /// absent.
        /// </summary>
        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
        {
            if (objectType is ObjectType.Panel or ObjectType.Content or ObjectType.Folder or ObjectType.MasterScreen or ObjectType.ContentFolder)
            {
                if (!ids.Any())
                {
                    return Task.FromResult(false);
                }

                return Task.FromResult(ids.All(id => _service.GetNavigationObject(id) is not null));
            }

            return Task.FromResult(objectType is ObjectType.ScreenFolder or ObjectType.Numpad or ObjectType.Stringpad);
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(
            [NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo is null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo,
                cancellationToken);
        }

        /// <summary>
        /// Makes one service call per object type, so results come back grouped by type rather than
        /// in input order.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(
            IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var result = new List<PropertyObject>();
            var groupedOjectInfo = objectInfo.GroupBy(o => o.Type);

            foreach (var g in groupedOjectInfo)
            {
                var ids = g.Select(g => g.UniqueId).ToList();
                await result.AddRangeAsync(
                    _service.GetPropertyObjectsAsync(ids, g.Key,
                        cancellationToken)).ConfigureAwait(true);
            }

            return result;
        }

        internal static Task<PropertyObject> GetScreenExplorerPropertyObject(ObjectInfo objectInfo, IScreenDesignService screenDesignService, CancellationToken cancellationToken = default)
        {
            if (objectInfo is null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return screenDesignService.GetPropertyObjectAsync(objectInfo.UniqueId, objectInfo.Type,
                cancellationToken);
        }

        /// <summary>
        /// Only the first property object decides the screen id and the display options. Names can
        /// be edited for panels, contents, folders and content folders, and content folders also
        /// hide the properties section and the toolbar.
        /// </summary>
        public override async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems)
        {
            var result = new SelectedObjectArgs { SelectedObjects = await ConvertToPropertyObjects(selectedItems).ConfigureAwait(true) };

            var selectedItem = result.SelectedObjects.FirstOrDefault();
            if (selectedItem is null)
            {
                return result;
            }

            if (selectedItem.Type is ObjectType.Panel or ObjectType.MasterScreen
                or ObjectType.Content)
            {
                result.ScreenId = selectedItem.UniqueId;
            }

            switch (selectedItem.Type)
            {
                case ObjectType.ScreenFolder:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = true;
                    result.PropertyDisplayOptions.ShowNameProperty = true;
                    result.PropertyDisplayOptions.IsNamePropertyEditable = false;
                    break;

                case ObjectType.MasterScreen:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = true;
                    result.PropertyDisplayOptions.ShowNameProperty = true;
                    result.PropertyDisplayOptions.IsNamePropertyEditable = false;
                    break;

                case ObjectType.Numpad:
                case ObjectType.Stringpad:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    result.PropertyDisplayOptions.ShowNameProperty = true;
                    result.PropertyDisplayOptions.IsNamePropertyEditable = false;
                    break;

                case ObjectType.Panel:
                case ObjectType.Content:
                case ObjectType.Folder:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = true;
                    result.PropertyDisplayOptions.ShowNameProperty = true;
                    result.PropertyDisplayOptions.IsNamePropertyEditable = true;
                    break;

                case ObjectType.ContentFolder:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = true;
                    result.PropertyDisplayOptions.ShowNameProperty = true;
                    result.PropertyDisplayOptions.IsNamePropertyEditable = true;
                    result.PropertyDisplayOptions.ShowPropertiesSection = false;
                    result.PropertyDisplayOptions.ShowToolbar = false;
                    break;

                default:
                    result.PropertyDisplayOptions.ShowDescriptionProperty = false;
                    result.PropertyDisplayOptions.ShowNameProperty = false;
                    result.PropertyDisplayOptions.IsNamePropertyEditable = false;
                    break;
            }

            return result;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<ScreenDesignPropertyEditorProvider>();
        }

        /// <summary>
        /// Only the first selected item is converted, so a multi-selection gives at most one
        /// property object. Root content folders, the keypad root and other types give an empty
        /// list.
        /// </summary>
        protected override async Task<IList<PropertyObject>> ConvertToPropertyObjects(IList<ExplorerItemBase> selectedItems)
        {
            if (selectedItems is null)
            {
                throw new ArgumentNullException(nameof(selectedItems));
            }

            var firstItem = selectedItems.FirstOrDefault();
            IList<PropertyObject> propertyObjects = new List<PropertyObject>(selectedItems.Count);

            if (firstItem is not IScreenDesignExplorerItem explorerItem)
            {
                return propertyObjects;
            }

            PropertyObject? item = null;
            switch (explorerItem.ScreenDesignExplorerItemType)
            {
                case ScreenDesignExplorerItemType.MasterScreen:
                case ScreenDesignExplorerItemType.Screen:
                case ScreenDesignExplorerItemType.Content:
                    item = await _service.GetScreenAsync(explorerItem.ObjectId.GetValueOrDefault()).ConfigureAwait(true);
                    break;
                case ScreenDesignExplorerItemType.ScreensFolder:
                    item = await _service.GetPropertyObjectAsync(explorerItem.ObjectId.GetValueOrDefault(),
                        ObjectType.ScreenFolder).ConfigureAwait(true);
                    break;
                case ScreenDesignExplorerItemType.Folder:
                    item = await _service.GetPropertyObjectAsync(explorerItem.ObjectId.GetValueOrDefault(),
                        ObjectType.Folder).ConfigureAwait(true);
                    break;
                case ScreenDesignExplorerItemType.ContentFolder:
                    item = await _service.GetPropertyObjectAsync(explorerItem.ObjectId.GetValueOrDefault(),
                        ObjectType.ContentFolder).ConfigureAwait(true);
                    break;
                case ScreenDesignExplorerItemType.SystemNumericKeypad:
                    item = await _service.GetPropertyObjectAsync(explorerItem.ObjectId.GetValueOrDefault(),
                        ObjectType.Numpad).ConfigureAwait(true);
                    break;
                case ScreenDesignExplorerItemType.SystemStringKeypad:
                    item = await _service.GetPropertyObjectAsync(explorerItem.ObjectId.GetValueOrDefault(),
                        ObjectType.Stringpad).ConfigureAwait(true);
                    break;
            }

            if (item is not null)
            {
                propertyObjects.Add(item);
            }

            return propertyObjects;
        }

        /// <summary>
        /// A folder created at the screens root has a null parent. It goes right after a selected
        /// screen and gets -1 for any other selection, including a selected folder.
        /// </summary>
        private async Task CreateNewFolder(IScreenDesignExplorerItem screenDesignExplorerItem, NavigationType navigationType, IScreenDesignExplorerItem selectedFolder)
        {
            if (selectedFolder is null)
            {
                return;
            }

            if (ScreenDesignExplorerToolBarViewModel.CanAddFolder(Parent.SelectedItems.Count, screenDesignExplorerItem))
            {
                var parentId = selectedFolder is ScreensFolderExplorerItem ? null : selectedFolder.ObjectId;
                var order = -1;
                if (screenDesignExplorerItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Screen)
                {
                    order = screenDesignExplorerItem.Order + 1;
                }

                var command = new AddFolderCommand(new AddFolderCommandArgs
                {
                    Service = _service,
                    NavigationType = navigationType,
                    Order = order,
                    ParentId = parentId,
                    PatchFactory = _patchFactory,
                    SelectScreenDesignExplorerItemInfo = ScreenExplorerCommandHelper.GetExplorerItemToSelectOnDeletionOfAddItem(screenDesignExplorerItem)
                });
                await ExecuteUndoableCommand(command).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// No parent id is passed, because content folders are created under the contents root. The
        /// order follows a selected content and is -1 otherwise.
        /// </summary>
        private async Task CreateNewContentFolderAsync(
            IScreenDesignExplorerItem screenDesignExplorerItem,
            IScreenDesignExplorerItem selectedFolder)
        {
            if (selectedFolder is null)
            {
                return;
            }

            if (!ScreenDesignExplorerToolBarViewModel.CanAddFolder(Parent.SelectedItems.Count, screenDesignExplorerItem))
            {
                return;
            }

            var order = -1;
            if (screenDesignExplorerItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content)
            {
                order = screenDesignExplorerItem.Order + 1;
            }

            var command = new AddContentFolderCommand(
                new AddContentFolderCommandArgs
                {
                    Service = _service,
                    Order = order,
                    SelectScreenDesignExplorerItemInfo =
                        ScreenExplorerCommandHelper.GetExplorerItemToSelectOnDeletionOfAddItem(screenDesignExplorerItem)
                });
            await ExecuteUndoableCommand(command).ConfigureAwait(true);
        }

        /// <summary>
        /// An ApplicationLimitExceededException raised while the command is added to the undo stack
        /// is shown as a limit dialog and not rethrown.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand command)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException exception)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(_applicationService.MessageDialogService, exception.Key, exception.MaxCount, "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// A selection on the contents side creates a Content, whose parent is the selected content
        /// folder or null at the contents root. Any other selection creates a Panel, with a null
        /// parent at the screens root. New items go right after a selected screen, folder or
        /// content; otherwise the order is -1.
        /// </summary>
        private async Task CreateNewScreenOrPanelAsync(IScreenDesignExplorerItem screenDesignExplorerItem, LayoutType layoutType, int panelId, IScreenDesignExplorerItem selectedFolder)
        {
            if (selectedFolder is null)
            {
                return;
            }

            if (!ScreenDesignExplorerToolBarViewModel.CanAddPanel(Parent.SelectedItems.Count, screenDesignExplorerItem))
            {
                return;
            }

            ObjectType objectType;
            Guid? parentId;
            int order;

            if (screenDesignExplorerItem.ScreenDesignExplorerItemType is
               ScreenDesignExplorerItemType.ContentsFolder or
               ScreenDesignExplorerItemType.Content or
               ScreenDesignExplorerItemType.ContentFolder)
            {
                objectType = ObjectType.Content;
                parentId = selectedFolder.ScreenDesignExplorerItemType != ScreenDesignExplorerItemType.ContentsFolder ? selectedFolder.ObjectId : null;
                order = screenDesignExplorerItem.ScreenDesignExplorerItemType == ScreenDesignExplorerItemType.Content ? screenDesignExplorerItem.Order + 1 : -1;
            }
            else
            {
                objectType = ObjectType.Panel;
                parentId = selectedFolder.ScreenDesignExplorerItemType != ScreenDesignExplorerItemType.ScreensFolder
                    ? selectedFolder.ObjectId
                    : null;
                var currentType = screenDesignExplorerItem.ScreenDesignExplorerItemType;
                order = currentType is ScreenDesignExplorerItemType.Screen or ScreenDesignExplorerItemType.Folder
                    ? screenDesignExplorerItem.Order + 1
                    : -1;
            }

            var navigationRootFolderType = NavigationRootFolderType.Screens;
            var backupData = new ScreenExplorerBackupData(_service) { ObjectType = ObjectType.Panel };
            if (objectType is ObjectType.Content)
            {
                navigationRootFolderType = NavigationRootFolderType.Contents;
                backupData.ObjectType = ObjectType.Content;
            }

            var command = new AddScreenCommand(new AddScreenCommandArgs
            {
                Service = _service,
                ObjectType = objectType,
                LayoutType = layoutType,
                Id = panelId,
                ParentId = parentId,
                Order = order,
                RootFolderType = navigationRootFolderType,
                BackupData = backupData,
                PatchFactory = _patchFactory,
                SelectScreenDesignExplorerItemInfo = ScreenExplorerCommandHelper.GetExplorerItemToSelectOnDeletionOfAddItem(screenDesignExplorerItem)
            });
            await ExecuteUndoableCommand(command).ConfigureAwait(true);
        }

        /// <summary>
        /// Expands the item and its ancestors. With selectLastChild set and children present, the
        /// last child gets focus instead of the item.
        /// </summary>
        private void OpenExplorerItem(ExplorerItemBase explorerItem, bool selectLastChild, bool showInPreview)
        {
            ExpandSelfAndParent(explorerItem);

            var focusTask = selectLastChild && explorerItem.Children is not null && explorerItem.Children.Count > 0
                ? explorerItem.Children.Last()
                : explorerItem;

            Parent.NavigateToExplorerItemOnObjectModified(focusTask, showInPreview);
        }

        /// <summary>
        /// Recurses to the top first, so ancestors are expanded before the item itself.
        /// </summary>
        private static void ExpandSelfAndParent(ExplorerItemBase explorerItem)
        {
            if (explorerItem.Parent is ExplorerItemBase parentItem)
            {
                ExpandSelfAndParent(parentItem);
            }

            explorerItem.IsExpanded = true;
        }
    }
}
