/*
 * Drives a text script editor that runs inside a web view: nearly every operation builds a
 * TextScriptMessage stamped with the shared Context (store info plus screen id) and either posts
 * it to the web view or invokes it and awaits a typed reply. The constructor resolves services,
 * creates the Context and the four commands, and then asks the script view manager for the web
 * view wrapper, which Dispose later removes and disposes. The web view side reports state back
 * through the Handle*, Change*Status and undo methods, which flip the private flags that command
 * can-execute checks and CanCopy/CanDelete read. The toolbox list of trigger blocks is loaded
 * lazily, filtered by target device, brand and global/screen scope, and dropped again when the
 * target changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.TextScripting.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels;
using static Bellero.Shared.Exceptions;
using Bellero.Shared.Serialization;
using Bellero.TextScriptAgent.MessageHandlers;


using Bellero.TextScriptAgent.Common;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Domain.Core.TextScripting;
using Domain.Core.VariableManagement;
using WPFLocalizeExtension.Extensions;
// ReSharper disable VirtualMemberCallInConstructor

namespace Bellero.Modules.ScreenDesign.TextScripting.ViewModels
{
    public class TextScriptEditorViewModel : EditableDocumentViewModelBase, IScreenDesignComponentViewModel,
        ITextScriptEditor
    {
        #region Constants

        /// <summary>
        /// Used as both the key and the value of the clipboard metadata that Copy writes, so
        /// CanPaste accepts only data carrying this key.
        /// </summary>
        internal static readonly string TextScript = nameof(TextScript);

        #endregion

        #region Members

        private readonly IDomainServiceProvider _domainServiceProvider;

        private readonly IScriptViewManager _scriptViewManager;
        private readonly IShell _shell;

        private ICollection<ToolChestItemBase> _actionBlocks;
        private Guid _screenUniqueId;

        private ToolChestTextScriptItem _selectedAction;
        /// <summary>
        /// One shared instance serves as the initial SelectedAction and is inserted at the top of
        /// the trigger list after filtering, so the availability filter never removes it.
        /// </summary>
        private readonly ToolChestTextScriptItem _blankAction = new ToolChestTextScriptItem("Blank", "Trigger", "Blank", null, "EDITOR_TOOLCHEST_BLANK", null);

        private readonly IWebViewWrapper _webViewWrapper;

        /// <summary>
        /// Set only by HandleIsEditorFocused and reported through IsEditorFocused.
        /// </summary>
        private bool _isEditorFocused;

        /// <summary>
        /// _canCopy and _canDelete always hold the same value, both set by HandleSectionSelection.
        /// </summary>
        private bool _canCopy;
        private bool _canDelete;

        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly ITargetService _targetService;

        #endregion

        #region Constructor

        public TextScriptEditorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider)
        {
            _domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _scriptViewManager = uiServiceProvider.Resolve<IScriptViewManager>();

            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>();

            _shell = uiServiceProvider.Resolve<IShell>();

            // ScreenUniqueId is still the default Guid here, so the real screen id reaches Context
            // only later, through the ScreenUniqueId setter.
            Context = new Context
            {
                StoreInfo = StoreInfo,
                ScreenId = ScreenUniqueId
            };

            _targetService = _domainServiceProvider.GetService<ITargetService>();
            _selectedAction = _blankAction;
            // Every can-execute flag starts false, so these commands stay disabled until
            // HandleNavigationCompleted, ChangeMoveUpDownStatus or ChangeFindReplaceStatus enables
            // them.
            AddAction = new DelegateCommand(OnAddAction, _ => _canAddAction);
            MoveUpAction = new DelegateCommand(OnMoveUpAction, _ => _canMoveUp);
            MoveDownAction = new DelegateCommand(OnMoveDownAction, _ => _canMoveDown);
            FindAction = new DelegateCommand(OnFindAction, _ => _canFindReplace);
            ReplaceAction = new DelegateCommand(OnReplaceAction, _ => _canFindReplace);

            // Created last, after Context and the commands exist, because the manager receives
            // this instance as the editor.
            _webViewWrapper = _scriptViewManager.CreateWebView(this);
        }

        #endregion

        #region Properties

        public override string DisplayName => null;

        public DelegateCommand AddAction { get; }

        public DelegateCommand MoveUpAction { get; }

        public DelegateCommand MoveDownAction { get; }

        public DelegateCommand FindAction { get; }

        public DelegateCommand ReplaceAction { get; }

        /// <summary>
        /// Also passed to the availability check in FilterScriptBlockItems, so the global editor
        /// and a screen editor can offer different trigger blocks.
        /// </summary>
        public bool IsGlobalTextScriptEditor => ScreenUniqueId == ScriptBlockHelper.GlobalScriptId;

        #endregion

        #region Overrides

        protected override void OnActivate()
        {
            base.OnActivate();
            // Nothing below runs until a store is open, so an activation with no store neither
            // clears the selection nor publishes the editor context.
            if (!IsStoreOpened()) return;

            if (IsFocusedView)
            {
                // The editor has no selectable objects of its own, so a focused editor empties the
                // shared selection.
                AppContextProvider.SelectionContext.Clear();
            }

            // The editor context is published only on the first activation. OnDeactivate clears it
            // only when the editor closes, as the block editor does.
            if (IsActivatedAtleastOnce) return;

            ScreenDesignContext.Instance.SetCurrentTextScriptEditor(new TextScriptEditorContext(this));
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (close) ScreenDesignContext.Instance.SetCurrentTextScriptEditor(null);
        }

        public override bool SupportsPropertyUpdateThroughPi => false;

        public ToolChestTextScriptItem SelectedAction
        {
            get => _selectedAction;
            set => SetProperty(ref _selectedAction, value);
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Only target changes matter: clearing the cache and raising the notification makes
            // the next ActionBlocks read reload and refilter the list for the new device.
            if (!ScreenHelper.IsTargetChange(objectModifiedEventArgs)) return Task.CompletedTask;
            _actionBlocks = null;
            OnPropertyChanged(nameof(ActionBlocks));
            return Task.CompletedTask;
        }

        public Guid ScreenUniqueId
        {
            get => _screenUniqueId;
            set
            {
                if (SetProperty(ref _screenUniqueId, value))
                {
                    Context.ScreenId = value;
                }
            }
        }

        public IParentContainerViewModel ParentContainerViewModel { get; set; }

        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            NavigateToObjects(arg.ObjectsToNavigate);
            return Task.CompletedTask;
        }

        private void NavigateToObjects(IList<NavigationObjectIdentifier> itemsToSelect)
        {
            // Only the first identifier is used, and only if it is a text editor identifier.
            // Search results take the search path, and all others become a FeedbackClick message.
            if (itemsToSelect.FirstOrDefault() is not TextEditorObjectIdentifier editorObjectIdentifier) return;

            if (editorObjectIdentifier.SearchInfo != null)
            {
                NavigateToSearchedItem(editorObjectIdentifier.UniqueId, editorObjectIdentifier.SearchInfo);
                return;
            }

            var navigationInfo = TextScriptViewHelper.GetNavigationInfo(editorObjectIdentifier.Metadata);
            if (navigationInfo == null) return;

            // A null or negative section index stops navigation before anything is posted.
            if (editorObjectIdentifier.SectionIndex is < 0 or null) return;

            navigationInfo.SectionId = editorObjectIdentifier.SectionIndex.Value;

            var innerMessage = new TextScriptMessage()
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.FeedbackClick.ToString(),
                Payload = navigationInfo
            };
            WebViewWrapper.PostMessageAsync(innerMessage);
        }

        /// <summary>
        /// Finds which section holds the target block, counts the matching search hits up to that
        /// block, and then asks the web view to move to that occurrence and takes focus. Because
        /// this method is async void, failures are not returned to the caller.
        /// </summary>
        public async void NavigateToSearchedItem(Guid targetBlockId, EditorSearchInfo editorSearchInfo)
        {
            if (editorSearchInfo == null) return;

            var scriptBlockDataService = _serviceClientFactory.GetInstance<IScriptBlockServiceFactory>().GetService(ScreenUniqueId, StoreInfo);
            if (scriptBlockDataService == null) return;

            var sectionCollection = await scriptBlockDataService.GetSectionsAsync().ConfigureAwait(true);

            IScriptSection foundSectionCollection = null;
            var sectionIndex = -1;
            // sectionIndex advances before each test, so it ends as the zero-based index of the
            // matching section. For example, with sections [A,B] and [C,D] and target D it ends at
            // 1.
            foreach (var scriptBlocks in sectionCollection)
            {
                sectionIndex++;
                if (!scriptBlocks.All(x => x.UniqueId != targetBlockId))
                {
                    foundSectionCollection = scriptBlocks;
                    break;
                }
            }

            // sectionIndex stays -1 only when there are no sections. If no section holds the
            // target, the loop finishes with foundSectionCollection still null, and the next check
            // returns.
            if (sectionIndex == -1) return;
            if (foundSectionCollection == null) return;

            var blockIds = foundSectionCollection.Select(x => x.UniqueId)
                .ToHashSet();

            if (!blockIds.Any()) return;

            var (occurrencesInSectionBySearchText, occurrencesInSectionBySearchTextAndSourcePath) = OccurrenceInSectionBySearchTextAndSourcePath(targetBlockId, editorSearchInfo, blockIds);
            // Zero on either count means the target's own hit is missing from the list or has
            // another source path, so there is no occurrence to select.
            if (occurrencesInSectionBySearchText == 0 || occurrencesInSectionBySearchTextAndSourcePath == 0) return;

            var innerMessage = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.NavigateToSearchedItem.ToString(),
                Payload = new TextScriptNavigateBySectionIdAndOccurrence
                {
                    SectionId = sectionIndex,
                    SourceType = editorSearchInfo.SourceType,
                    OccurrenceInSectionBySearchedText = occurrencesInSectionBySearchText,
                    SelectedSourcePath = editorSearchInfo.SelectedSourcePath,
                    OccurrenceInSectionBySourcePath = occurrencesInSectionBySearchTextAndSourcePath
                }
            };
            await WebViewWrapper.PostMessageAsync(innerMessage).ConfigureAwait(true);
            WebViewWrapper.SetWebViewFocus();
        }

        /// <summary>
        /// Walks the screen-wide hit list in order, counting only hits whose block lies in the
        /// section, and stops after the first hit on the target block. The first count is the
        /// target's ordinal among search hits in the section, and the second is its ordinal among
        /// hits with the selected source path. For example, in-section hits (b1,p),(b2,q),(b3,p)
        /// with target b3 and selected path p give (3,2). If the target never appears, all
        /// in-section hits are counted.
        /// </summary>
        private static (int, int) OccurrenceInSectionBySearchTextAndSourcePath(Guid targetBlockId, EditorSearchInfo editorSearchInfo, HashSet<Guid> blockIds)
        {
            var occurrencesInSectionBySearchText = 0;
            var occurrencesInSectionBySearchTextAndSourcePath = 0;
            foreach (var blockIdAndSourcePathInfo in editorSearchInfo.SearchBlockIdsWithSelectedSourcePathInScreen)
            {
                if (!blockIds.Contains(blockIdAndSourcePathInfo.BlockId)) continue;
                occurrencesInSectionBySearchText++;
                if (blockIdAndSourcePathInfo.SourcePath == editorSearchInfo.SelectedSourcePath)
                {
                    occurrencesInSectionBySearchTextAndSourcePath++;
                }

                if (blockIdAndSourcePathInfo.BlockId == targetBlockId) break;
            }

            return (occurrencesInSectionBySearchText, occurrencesInSectionBySearchTextAndSourcePath);
        }

        public void HandleNavigationCompleted()
        {
            // Adding blocks is enabled only once this is called and is never disabled again here.
            _canAddAction = true;
            AddAction.InvalidateCanExecute();
        }

        private async void OnAddAction(object args)
        {
            // A tool chest item passed as the command parameter replaces the selection. Otherwise
            // the last selected item, or the blank action, is added.
            if (args is ToolChestTextScriptItem scriptItem)
            {
                SelectedAction = scriptItem;
            }
            await AddTextScriptBlock(SelectedAction, false).ConfigureAwait(true);
        }

        /// <summary>
        /// fromToolChest only chooses the message type. The payload always carries the item's
        /// function and action, with its Name sent as EventType.
        /// </summary>
        public Task AddTextScriptBlock(ToolChestTextScriptItem scriptItem, bool fromToolChest)
        {
            if (scriptItem == null) throw new ArgumentNullException(nameof(scriptItem));

            var innerMessage = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = fromToolChest ? TextScriptMessageType.Toolchest.ToString() : TextScriptMessageType.ScreenToolBar.ToString(),
                Payload = new TextScriptAction
                {
                    Function = scriptItem.Function,
                    Action = scriptItem.Action,
                    EventType = scriptItem.Name
                }
            };

            return SetFocusAndPostMessage(innerMessage);
        }

        private Task SetFocusAndPostMessage(TextScriptMessage message)
        {
            // Focus is set before posting, so the editor has keyboard focus when the web view acts
            // on the toolbar request.
            WebViewWrapper.SetWebViewFocus();
            return WebViewWrapper.PostMessageAsync(message);
        }

        /// <summary>
        /// Move up and move down differ only in EventType ("Up" or "Down") of a ScreenOrder
        /// request. Whether the buttons are enabled comes from ChangeMoveUpDownStatus.
        /// </summary>
        private async void OnMoveUpAction(object args)
        {
            var message = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.ScreenToolBar.ToString(),
                Payload = new TextScriptAction
                {
                    Function = "ScreenOrder",
                    EventType = "Up"
                }
            };

            await SetFocusAndPostMessage(message).ConfigureAwait(true);
        }

        private async void OnMoveDownAction(object args)
        {
            var message = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.ScreenToolBar.ToString(),
                Payload = new TextScriptAction
                {
                    Function = "ScreenOrder",
                    EventType = "Down"
                }
            };

            await SetFocusAndPostMessage(message).ConfigureAwait(true);
        }

        /// <summary>
        /// Find and replace send separate message types that open the matching widget in the web
        /// view. Both are enabled together by ChangeFindReplaceStatus.
        /// </summary>
        private async void OnFindAction(object args)
        {
            var message = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.ShowFindWidget.ToString(),
                Payload = new TextScriptAction
                {
                    Function = "Find",
                    EventType = "Find"
                }
            };

            await SetFocusAndPostMessage(message).ConfigureAwait(true);
        }

        private async void OnReplaceAction(object args)
        {
            var message = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.ShowReplaceWidget.ToString(),
                Payload = new TextScriptAction
                {
                    Function = "Replace",
                    EventType = "Replace"
                }
            };

            await SetFocusAndPostMessage(message).ConfigureAwait(true);
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // The wrapper is unregistered from the manager before it is disposed, and the dispose
            // happens only if the wrapper implements IDisposable.
            _scriptViewManager.RemoveWebView(_webViewWrapper);
            (_webViewWrapper as IDisposable)?.Dispose();
        }

        #endregion

        #region IScreenDesignComponentViewModel

        public override bool IsObjectHandled(PropertyObject currentObject) => false;

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null) throw new ArgumentNullException(nameof(objectModifiedEventArgs));

            // The change must match both this screen's id and the TextScript object type, so text
            // script edits on other screens do not affect this view.
            return objectModifiedEventArgs.ScreenUniqueId == ScreenUniqueId &&
                   objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.TextScript);
        }

        #region Delete Handling

        /// <summary>
        /// Reflects whether the web view last reported a selected section.
        /// </summary>
        public override bool CanDelete() => _canDelete;

        /// <summary>
        /// Deletion happens in the web view. Awaiting the SaveDataInfo reply keeps the call pending
        /// until the web view has answered, and the UndoableAction travels inside the payload.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var innerMessage = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                MessageType = TextScriptMessageType.GlobalToolBar.ToString(),
                Context = Context,
                Payload = new TextScriptGlobalDelete(undoableAction)
            };
            await WebViewWrapper.InvokeAsync<SaveDataInfo>(innerMessage).ConfigureAwait(true);
        }

        #endregion

        #region Copy Handling

        public override bool CanCopy() => _canCopy;

        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // The invoke is started before the progress dialog is shown, so the dialog tracks the
            // already running copy, and the reply is awaited afterwards.
            var copyTask = WebViewWrapper.InvokeAsync<TextScriptGlobalCopyDataInfo>(new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                MessageType = TextScriptMessageType.GlobalToolBar.ToString(),
                Context = Context,
                Payload = new TextScriptGlobalCopy()
            });

            ApplicationService.ProgressService.ShowTaskWithProgress(copyTask,
                LocExtension.GetLocalizedValue<string>(LocalizationTextProvider.ComposeFullPath("Bellero.Main.Localization", "DLG_TITLE_COPY_PROGRESS"), null, null), true);
            var message = await copyTask.ConfigureAwait(true);

            // The reply payload's Data is stored through ToString. The TextScript metadata entry
            // marks the backup so that CanPaste will accept it.
            return new SerializedBackupData
            {
                ObjectType = ObjectType.TextScript,
                Metadata = new Dictionary<string, string>
                {
                    {
                        TextScript, TextScript
                    }
                },
                SerializedData = message.Payload.Data.ToString()
            };
        }

        #endregion

        #region Paste Handling

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Both the TextScript object type and the TextScript metadata key are required, and a
            // null clipboardInfo or metadata yields false.
            if (clipboardInfo?.ClipboardData is { ObjectType: ObjectType.TextScript } && clipboardInfo.ClipboardData.Metadata?.ContainsKey(TextScript) == true)
            {
                return true;
            }

            return false;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo) => true;

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo == null) return;

            // The clipboard content is read from a file path rather than from the clipboard object
            // itself. A null result ends the paste silently.
            var deserializedData = Serializer.DeserializeFromFile(clipboardInfo.ClipboardFilePath);
            if (deserializedData == null) return;

            var innerMessage = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.GlobalToolBar.ToString(),
                Payload = new TextScriptGlobalPasteInfo
                {
                    Data = deserializedData
                }
            };

            // Like Delete, this awaits the web view's SaveDataInfo reply, so the paste completes
            // only after the web view has answered.
            await WebViewWrapper.InvokeAsync<SaveDataInfo>(innerMessage).ConfigureAwait(true);
        }

        #endregion

        #region Check if Exist Handling

        /// <summary>
        /// Always reports false, whatever type or ids are asked about.
        /// </summary>
        protected override Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids) => Task.FromResult(false);

        #endregion

        #endregion

        #region ITextScriptEditor implementation

        public IWebViewWrapper WebViewWrapper => _webViewWrapper;

        public Context Context { get; }

        public bool IsProcessingScript { get; set; }

        public bool IsEditorFocused() => _isEditorFocused;

        public void HandleIsEditorFocused(bool isEditorFocused)
        {
            _isEditorFocused = isEditorFocused;
            // The shell adjusts its input bindings whenever focus changes, which keeps application
            // shortcuts from acting while the user types in the editor.
            _shell.ModifyInputBindingsOnTextScriptEditorFocusChanged(isEditorFocused);
        }

        public void HandleSectionSelection(bool isSectionSelected)
        {
            _canCopy = _canDelete = isSectionSelected;
            // Global commands are re-evaluated so that copy and delete pick up the new CanCopy and
            // CanDelete values at once.
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        public void HandleTextEditorStatus(bool isProcessingScript)
        {
            IsProcessingScript = isProcessingScript;
        }

        /// <summary>
        /// The command is initialized before it is pushed, so the undo stack only ever receives an
        /// initialized command. It keeps the Context and the view manager to reach this editor
        /// again later.
        /// </summary>
        public async Task PushToUndoStackAsync(TextScriptUndoDescriptionInfo textScriptUndoDescriptionInfo, string dataAsString)
        {
            var command = new TextScriptUndoCommand(textScriptUndoDescriptionInfo, dataAsString, Context, _scriptViewManager);
            await command.InitializeAsync().ConfigureAwait(true);
            AppContextProvider.CurrentContext.PushToUndoStack(command);
        }

        public async Task PerformUndoCommandAsync(bool isUndo, [NotNull] object data)
        {
            // Called when an undo command runs: the stored data goes back to the web view as an
            // Undo or Redo message, and the call waits for the SaveDataInfo reply.
            if (data == null) throw ArgumentNull(nameof(data));

            var innerMessage = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = isUndo ? TextScriptMessageType.Undo.ToString() : TextScriptMessageType.Redo.ToString(),
                Payload = data
            };
            await WebViewWrapper.InvokeAsync<SaveDataInfo>(innerMessage).ConfigureAwait(true);
        }

        /// <summary>
        /// The first read after a reset starts an asynchronous load and returns null. When the load
        /// finishes, the PropertyChanged notification makes bindings read again and receive the
        /// filtered list.
        /// </summary>
        public ICollection<ToolChestItemBase> ActionBlocks
        {
            get
            {
                if (_actionBlocks == null)
                {
                    GetAllActionBlocks();
                }

                return _actionBlocks;
            }
        }

        /// <summary>
        /// The load suspends while fetching the current target, so _actionBlocks stays null until
        /// it resumes. First throws if the snippets contain no category named like
        /// ScriptBlockType.Triggers, compared without case.
        /// </summary>
        private async void GetAllActionBlocks()
        {
            var appEnvService = _domainServiceProvider.GetService<IAppEnvService>();
            var items = TextScriptViewHelper.GetSupportedSnippets(appEnvService.PropertyDefinitionPath, _domainServiceProvider.GetService<IScriptDefinitionStore>());

            var targetInfo = (await _targetService.GetCurrentTargetAsync().ConfigureAwait(true)).TargetDeviceInfo;

            var triggerItem = items.First(x => x.Name.Equals(nameof(ScriptBlockType.Triggers), StringComparison.OrdinalIgnoreCase));
            FilterScriptBlockItems(triggerItem, targetInfo, appEnvService.Brand);

            // The blank action goes in after filtering, so it is always first and always present.
            triggerItem.Children.Insert(0, _blankAction);

            _actionBlocks = triggerItem.Children;
            OnPropertyChanged(nameof(ActionBlocks));
        }

        /// <summary>
        /// Filters in place and depth first. Subcategories are filtered before their emptiness is
        /// checked, so a category whose every item is unavailable is removed as well. After each
        /// RemoveAt the index steps back so that the element shifting into slot i is not skipped.
        /// For example, removing index 1 of [a,b,c] leaves c at index 1, which is then checked
        /// next.
        /// </summary>
        private void FilterScriptBlockItems(ToolChestCategory toolChestCategory, TargetDeviceInfo targetInfo, string brand)
        {
            for (int i = 0; i < toolChestCategory.Children.Count; i++)
            {
                var children = toolChestCategory.Children[i];

                if (children is ToolChestCategory subCategory)
                {
                    FilterScriptBlockItems(subCategory, targetInfo, brand);
                    if (subCategory.Children.Count == 0)
                    {
                        toolChestCategory.Children.RemoveAt(i);
                        i--;
                    }
                }
                else if (children is ToolChestTextScriptItem textScriptItem && !ScreenHelper.IsScriptBlockAvailable(textScriptItem.Definition, targetInfo, brand, IsGlobalTextScriptEditor))
                {
                    toolChestCategory.Children.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Unlike the other posts, this waits for the web view to finish initializing, so an event
        /// created or deleted before the editor loads is not lost. Only the payload type changes
        /// between create and delete.
        /// </summary>
        public async Task PerformEventActionAsync(EventInfo eventInfo, bool isDelete)
        {
            if (eventInfo == null) throw ArgumentNull(nameof(eventInfo));

            var message = new TextScriptMessage()
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = isDelete ? TextScriptMessageType.EventDelete.ToString() : TextScriptMessageType.EventCreate.ToString(),
                Payload = new TextScriptEventAction
                {
                    Function = "Trigger",
                    Action = eventInfo.Action,
                    EventType = eventInfo.EventType,
                    SelectedObjectName = eventInfo.SelectedObjectName,
                    SelectedObjectType = eventInfo.SelectedObjectType,
                }
            };
            await WebViewWrapper.WaitForInitializationAsync().ConfigureAwait(true);
            await WebViewWrapper.PostMessageAsync(message).ConfigureAwait(true);
        }

        public Task PerformEventNavigation(TextScriptNavigationInfo navigationInfo)
        {
            if (navigationInfo == null) throw ArgumentNull(nameof(navigationInfo));

            var message = new TextScriptMessage
            {
                Id = Guid.NewGuid(),
                Context = Context,
                MessageType = TextScriptMessageType.FeedbackClick.ToString(),
                Payload = navigationInfo
            };
            return WebViewWrapper.PostMessageAsync(message);
        }

        public async Task AddLocalVariableAsync(string variableName, string variableType)
        {
            // An empty name, or an empty, None or StyleReference type, ends the method silently
            // with nothing created.
            if (string.IsNullOrEmpty(variableName))
            {
                return;
            }

            if (string.IsNullOrEmpty(variableType) || variableType == VariableTypes.None.ToString() ||
                variableType == VariableTypes.StyleReference.ToString())
            {
                return;
            }

            var localVariableService = _serviceClientFactory.GetInstance<ILocalVariableService>(StoreInfo, ScreenUniqueId);
            if (localVariableService == null) return;

            // A non-null result from the check stops creation silently, and no variable is added.
            if (await LocalVariableHelper.CanCreateVariableAsync(localVariableService, variableName).ConfigureAwait(true) != null) return;

            // The variable is added through an undoable command pushed onto the undo stack,
            // wrapped by the helper that handles the application limit. The lambda returns true
            // after the push.
            await LocalVariableHelper.HandleApplicationLimitAsync(async () =>
            {
                var localVariable = LocalVariableHelper.CreateNewItemToAdd(_propertyObjectFactory, variableName, variableType);

                var undoCommand = new AddWithBackupCommand(localVariableService, new LocalVariable[] { localVariable },
                    new LocalVariableBackupData(localVariableService, null), ScreenUniqueId);

                await AppContextProvider.CurrentContext.AddToUndoStack(undoCommand).ConfigureAwait(true);
                return true;
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// A request from the editor takes effect only when the view is not yet active, and any
        /// other request only when it already is. In both cases focus moves to the web view and the
        /// parent container is selected and activated.
        /// </summary>
        public void SetFocusToEditor(bool fromEditorMessage)
        {
            if (fromEditorMessage)
            {
                if (IsActive) return;
                _webViewWrapper.SetWebViewFocus();
                SetAsActiveViewModel();
            }
            else if (IsActive)
            {
                _webViewWrapper.SetWebViewFocus();
                SetAsActiveViewModel();
            }
        }

        /// <summary>
        /// The can-execute flags read by the command delegates in the constructor. They are changed
        /// only by HandleNavigationCompleted and the Change*Status methods, which also re-query the
        /// commands.
        /// </summary>
        private bool _canAddAction;
        private bool _canMoveUp;
        private bool _canMoveDown;
        private bool _canFindReplace;

        public void ChangeFindReplaceStatus(bool isEnable)
        {
            _canFindReplace = isEnable;
            FindAction.InvalidateCanExecute();
            ReplaceAction.InvalidateCanExecute();
        }

        public void ChangeMoveUpDownStatus(bool isMoveUpEnable, bool isMoveDownEnable)
        {
            _canMoveUp = isMoveUpEnable;
            _canMoveDown = isMoveDownEnable;
            MoveUpAction.InvalidateCanExecute();
            MoveDownAction.InvalidateCanExecute();
        }

        private void SetAsActiveViewModel()
        {
            // Activation works only through a ScreenDesignContainerViewModel parent. With any
            // other parent, or none, focus still moves but the container state is left as it is.
            if (ParentContainerViewModel is ScreenDesignContainerViewModel screenDesignContainerViewModel)
            {
                screenDesignContainerViewModel.IsSelected = true;
                screenDesignContainerViewModel.IsActive = true;
            }
        }

        public void SetScreenUniqueId(Guid screenUniqueId)
        {
            // Goes through the property setter, so Context.ScreenId is updated only when the id
            // actually changes.
            ScreenUniqueId = screenUniqueId;
        }

        #endregion
    }
}
