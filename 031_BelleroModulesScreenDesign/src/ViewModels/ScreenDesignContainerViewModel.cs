/*
 * Hosts the design views of one screen in a single document tab: the screen canvas, a block or
 * text script editor, and local variables. It switches between them by component. Setting
 * ScreenUniqueId and then SelectedComponent resolves a view composition key, gets the view for it,
 * hands that view this container and the screen id, and shows it. InitializeViewAsync follows that
 * order and then forwards initialization to the shown view. Edit, duplicate and selection commands
 * go to whichever view is currently shown. Object-modified notifications reach the shown view and
 * hidden block and local-variable views, swap script editors when the script mode changes, and
 * refresh the tab title when the screen or its folder changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.TextScripting;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenDesignContainerViewModel :
        ContainerViewModelBase,
        IDuplicate,
        IParentContainerViewModel,
        IRequiresObjectModifiedNotification,
        IScreenAssociated,
        ICanCloseDocument,
        ISupportSelection
    {
        /// <summary>
        /// The setter has no equality check, so every assignment re-runs view selection, even for
        /// the same component.
        /// </summary>
        private ScreenDesignComponent _selectedScreenDesignComponent;
        private readonly IScreenDesignService _screenDesignService;
        /// <summary>
        /// Guid.Empty means no screen is bound, and DisplayName is then null.
        /// </summary>
        private Guid _screenUniqueId;

        private readonly ObjectType[] _screenTypes =
            {
                ObjectType.Screen,
                ObjectType.MasterScreen,
                ObjectType.MasterScreen,
                ObjectType.Screen,
                ObjectType.Screen
            };

        /// <summary>
        /// Null when no view is shown or the shown view model is not an
        /// IScreenDesignComponentViewModel.
        /// </summary>
        public override HashSet<GlobalView> ApplicableGlobalTools => (SelectedViewInfo?.ViewModel as IScreenDesignComponentViewModel)?.ApplicableGlobalTools;

        public Guid ScreenUniqueId
        {
            get => _screenUniqueId;
            set
            {
                // SetProperty returns true only when the value actually changes. DisplayName is
                // derived from the id, so it is raised as well.
                if (SetProperty(ref _screenUniqueId, value))
                {
                    OnPropertyChanged(nameof(DisplayName));
                }
            }
        }

        public Guid ScreenId => ScreenUniqueId;

        public ScreenDesignComponent SelectedComponent
        {
            get => _selectedScreenDesignComponent;
            set
            {
                // Reassigning the current component still rebinds and reshows its view through
                // OnSelectedComponentChanged.
                _selectedScreenDesignComponent = value;
                OnSelectedComponentChanged(value);
                OnPropertyChanged(nameof(SelectedComponent));
                OnPropertyChanged(nameof(DisplayName));
                // Workaround to change the module toolbar after screen changed
                ScreenDesignContext.Instance.UpdateCurrentView();
            }
        }

        /// <summary>
        /// A new three-item list is built on each read, and its middle entry follows the script
        /// mode at read time. HandleScriptModeChange therefore raises a change for this property
        /// after the mode flips.
        /// </summary>
        public IReadOnlyCollection<ScreenDesignComponent> SupportedComponents =>
            new List<ScreenDesignComponent>()
            {
                ScreenDesignComponent.Screen,
                ScriptModeConfiguration.IsTextScriptMode ? ScreenDesignComponent.Script : ScreenDesignComponent.Blocks,
                ScreenDesignComponent.LocalVariable
            };

        /// <summary>
        /// A screen with Id 12 named Main gives "12:Main". An unknown id reaches GetTabDisplayName
        /// with null.
        /// </summary>
        public override string DisplayName => ScreenUniqueId == Guid.Empty ? null : GetTabDisplayName(_screenDesignService.GetNavigationObject(ScreenUniqueId));

        private string GetTabDisplayName(UniqueObjectInfoBase screenObjectInfo)
        {
            // The service found no object. Only the global scripts id gets a localized title; any
            // other id gives no title.
            if (screenObjectInfo == null)
            {
                return ScreenUniqueId == Domain.Core.Scripting.ScriptBlockHelper.GlobalScriptId ?
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "GLOBAL_SCRIPTS") : null;
            }

            if (screenObjectInfo.ObjectType == ObjectType.MasterScreen)
            {
                //Need to use Master screen folder name for GrooveScreen tab title
                string localizedMasterScreenText =
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "MASTER_SCREEN");

                // A master screen takes the Id of its parent folder, so a folder with Id 3 yields
                // "3:" followed by the localized master screen text.
                return FormattableString.Invariant($"{((IIdSupportedObjectInfo)screenObjectInfo.GetParentFolder()).Id}:{localizedMasterScreenText}");
            }

            // Invariant formatting keeps the id's digits independent of the current culture.
            return FormattableString.Invariant($"{((IIdSupportedObjectInfo)screenObjectInfo).Id}:{screenObjectInfo.Name}");
        }
        
        /// <summary>A change of this screen, or of the objects and local variables on it, concerns the container.</summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs) =>
            objectModifiedEventArgs != null && (objectModifiedEventArgs.ScreenUniqueId == ScreenUniqueId ||
                                                objectModifiedEventArgs.ChangeInfo.Any(c => c.ObjectId == ScreenUniqueId || c.ParentIds.Contains(ScreenUniqueId)));

        /// <summary>
        /// Order of steps: the shown view updates first, then script-mode swaps, then hidden views,
        /// then the tab title.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            // ConfigureAwait(true) resumes on the captured context, because the later steps raise
            // property changes and dispose views.
            if (SelectedViewInfo?.ViewModel is IRequiresObjectModifiedNotification viewModel)
            {
                await viewModel.OnObjectModifiedAsync(objectModifiedEventArgs).ConfigureAwait(true);
            }

            HandleScriptModeChange(objectModifiedEventArgs);

            HandleBlockEditorAndLocalVariableUpdate(objectModifiedEventArgs);

            // The title depends only on screens and screen folders, so other changes stop here.
            if (!objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Screen || x == ObjectType.Screen || x == ObjectType.ScreenFolder))
            {
                return;
            }

            IReadOnlyCollection<ChangeInfo> removedObjects = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Removed);

            // GetChanges may return null, and the comparison with true counts null as no removals.
            bool isRemoved = removedObjects?.Any() == true;
            bool isPropertyChanged = false;
            IReadOnlyCollection<ChangeInfo> changes = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.PropertyChanged);

            if (changes != null)
            {
                // Only removals or changes to the screen id, content id or name can alter the
                // "id:name" title.
                isPropertyChanged = changes.SelectMany(x => x.PropertyFullNames)
                    .Any(x => x == "ScreenID" || x == "ContentID" || x == "Name");
            }

            // Nothing that affects the title changed, so the folder lookup is skipped.
            if (!isRemoved && !isPropertyChanged)
            {
                return;
            }

            HandleFolderObjectType(objectModifiedEventArgs);
        }

        /// <summary>
        /// The title needs refreshing when a change touches this screen itself, or a screen folder
        /// whose MasterScreenId is this screen, because master screen titles are built from the
        /// folder's Id.
        /// </summary>
        private void HandleFolderObjectType(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            HashSet<Guid> screenIds = new HashSet<Guid>();
            bool shouldUpdateDisplayName = false;

            foreach (ChangeInfo changeInfo in objectModifiedEventArgs.ChangeInfo)
            {
                if (changeInfo.ObjectId == ScreenUniqueId)
                {
                    shouldUpdateDisplayName = true;
                    // A direct hit settles the answer, so folder ids collected so far are no
                    // longer needed.
                    break;
                }

                if (changeInfo.ObjectType == ObjectType.ScreenFolder)
                {
                    screenIds.Add(changeInfo.ObjectId);
                }
            }

            // The service is queried only once, with every changed folder id, and only when no
            // direct hit was found.
            if (!shouldUpdateDisplayName && screenIds.Any())
            {
                shouldUpdateDisplayName = _screenDesignService.GetNavigationObjects(screenIds).Values.OfType<ScreenFolderInfo>()
                    .Any(x => x.MasterScreenId == ScreenUniqueId);
            }

            if (shouldUpdateDisplayName)
            {
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// The shown view already received the event in OnObjectModifiedAsync, so only views that
        /// are cached but hidden are notified here, which avoids a second notification.
        /// </summary>
        private void HandleBlockEditorAndLocalVariableUpdate(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.Block))
            {
                if (!(SelectedViewInfo?.ViewModel is BlockEditorViewModelBase))
                {
                    // The key follows the current script mode, so in text mode this resolves the
                    // text script view rather than the block view.
                    DynamicViewCompositionKey dynamicViewCompositionKey = GetMatchingViewCompositionKey(ScreenDesignComponent.Blocks);

                    //This is to bring the block editor view in screen design to correct state after object modified.
                    //Eg: When block is deleted from Alarm or groovy library set the index in Screen Design Block Editor.
                    if (dynamicViewCompositionKey != null
                        && GetViewIfAvailable(dynamicViewCompositionKey)?.ViewModel is IRequiresObjectModifiedNotification screenDesignBlockEditorViewModel)
                    {
                        // The call is made without awaiting, so this method returns before the
                        // hidden view finishes its update.
                        screenDesignBlockEditorViewModel.OnObjectModifiedAsync(objectModifiedEventArgs);
                    }
                }
            }

            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.LocalVariable))
            {
                if (!(SelectedViewInfo?.ViewModel is LocalVariableViewModel))
                {
                    DynamicViewCompositionKey dynamicViewCompositionKey = GetMatchingViewCompositionKey(ScreenDesignComponent.LocalVariable);

                    //This is to bring the Local variable view in screen design to correct state after object modified.
                    //Eg: When Local variable is deleted from Alarm or groovy library set the index to 0 in Screen Design Local variable view.
                    if (dynamicViewCompositionKey != null &&
                        GetViewIfAvailable(dynamicViewCompositionKey)?.ViewModel is IRequiresObjectModifiedNotification screenDesignLocalVariableViewModel)
                    {
                        screenDesignLocalVariableViewModel.OnObjectModifiedAsync(objectModifiedEventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when a ScreenDesignScript change includes the Scripts.ScriptMode property
        /// path, built here from nameof.
        /// </summary>
        private void HandleScriptModeChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (!objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.ScreenDesignScript))
            {
                return;
            }

            ChangeInfo changeInfo = objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.PropertyChanged)
                ?.FirstOrDefault(x => x.ObjectType == ObjectType.ScreenDesignScript && x.PropertyFullNames.Contains($"{nameof(ScreenDesignScript.Scripts)}.{nameof(ScreenDesignScript.ScriptMode)}"));

            if (changeInfo == null)
            {
                return;
            }

            // When the canvas or local variables are shown, the cached view of the old mode is
            // disposed. For example, in text mode the blocks view is dropped, so the next
            // selection of the script component builds the view for the new mode.
            if (SelectedComponent != ScreenDesignComponent.Script && SelectedComponent != ScreenDesignComponent.Blocks)
            {
                DynamicViewCompositionKey viewInfoToDispose = ScriptModeConfiguration.IsTextScriptMode
                    ? ScreenDesignScreenController.BlocksDynamicViewCompositionKey
                    : ScreenDesignScreenController.TextScriptDynamicViewCompositionKey;

                ViewInfo viewInfo = GetViewIfAvailable(viewInfoToDispose);

                if (viewInfo != null)
                {
                    DisposeView(viewInfo);
                }

                OnPropertyChanged(nameof(SupportedComponents));
                return;
            }

            // When a script view is shown, it is disposed first. SupportedComponents is raised
            // before reselecting, so the component list already holds the new entry when the
            // setter shows the new-mode view.
            DisposeView(SelectedViewInfo);
            OnPropertyChanged(nameof(SupportedComponents));
            SelectedComponent = ScriptModeConfiguration.IsTextScriptMode ? ScreenDesignComponent.Script
                                                                         : ScreenDesignComponent.Blocks;
            ScreenDesignContext.Instance.UpdateCurrentView();
        }

        #region Cut Copy Paste Operations

        /// <summary>
        /// The cut, copy and paste members all forward to the shown view when it is IEditable.
        /// Otherwise they report false, a completed task or a null result.
        /// </summary>
        public override bool CanDelete()
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.CanDelete() == true;
        }

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.Delete(undoableAction, cancellationToken) ?? Task.CompletedTask;
        }

        public override bool CanCopy()
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.CanCopy() == true;
        }

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.Copy(undoableAction, cancellationToken) ?? Task.FromResult<BackupData>(null);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.CanPaste(clipboardInfo) == true;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            // With no editable view, paste preparation reports false.
            return (SelectedViewInfo?.ViewModel as IEditable)?.BeforePaste(clipboardInfo) ?? false;
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo?.ViewModel as IEditable)?.Paste(clipboardInfo, cancellationToken) ?? Task.CompletedTask;
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // A null UndoCommand results when no editable view is shown.
            return (SelectedViewInfo?.ViewModel as IEditable)?.CreatePatchCommandAsync(patchParams) ?? Task.FromResult<UndoCommand>(null);
        }

        #endregion

        /// <summary>
        /// Unknown components map to a null key and leave the current view in place.
        /// </summary>
        private void OnSelectedComponentChanged(ScreenDesignComponent screenDesignComponent)
        {
            DynamicViewCompositionKey dynamicViewCompositionKey = GetMatchingViewCompositionKey(screenDesignComponent);

            if (dynamicViewCompositionKey == null)
            {
                return;
            }

            ViewInfo viewInfo = GetViewInfo(dynamicViewCompositionKey);

            if (viewInfo?.ViewModel is IScreenDesignComponentViewModel screenDesignComponentViewModel)
            {
                // The container and screen id are given to the view before it is shown, so it has
                // its context when displayed. IsSelected passes on the container's own selection
                // state.
                screenDesignComponentViewModel.ParentContainerViewModel = this;
                screenDesignComponentViewModel.SetScreenUniqueId(ScreenUniqueId);
            }

            SetViewByViewInfo(viewInfo, IsSelected);
        }

        private DynamicViewCompositionKey GetMatchingViewCompositionKey(ScreenDesignComponent screenDesignComponent)
        {
            // Blocks and Script both resolve by the current script mode, not by the enum value
            // asked for: requesting Blocks in text mode returns the text script key.
            switch (screenDesignComponent)
            {
                case ScreenDesignComponent.Screen:
                    return ScreenDesignScreenController.ScreenDynamicViewCompositionKey;
                case ScreenDesignComponent.LocalVariable:
                    return ScreenDesignScreenController.LocalVariableDynamicViewCompositionKey;
                case ScreenDesignComponent.Blocks:
                case ScreenDesignComponent.Script:
                    return GetScriptView();
                default:
                    return null;
            }
        }

        private static DynamicViewCompositionKey GetScriptView()
        {
            return ScriptModeConfiguration.IsTextScriptMode
                ? ScreenDesignScreenController.TextScriptDynamicViewCompositionKey
                : ScreenDesignScreenController.BlocksDynamicViewCompositionKey;
        }

        #region Duplicate Operation
        public bool CanDuplicate()
        {
            IDuplicate duplicateViewModel = SelectedViewInfo?.ViewModel as IDuplicate;

            // False when no view is shown or the shown view does not support duplication.
            return duplicateViewModel != null && duplicateViewModel.CanDuplicate();
        }

        public Task Duplicate(CancellationToken cancellationToken = default)
        {
            return (SelectedViewInfo?.ViewModel as IDuplicate)?.Duplicate(cancellationToken) ?? Task.CompletedTask;
        }
        #endregion

        /// <summary>
        /// The tab cannot close while text script processing is running.
        /// </summary>
        bool ICanCloseDocument.CanClose => !TextScriptProcessingStatus.IsProcessingScript;

        public async Task InitializeViewAsync(ScreenDesignComponent selectedComponent, ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            // An item that is not an IScreenDesignExplorerItem gives Guid.Empty, so DisplayName
            // becomes null. The id must be set before SelectedComponent, which passes it on to the
            // view.
            ScreenUniqueId = (selectedExplorerItem as IScreenDesignExplorerItem)?.ObjectId ?? default;

            SelectedComponent = selectedComponent;

            if (SelectedViewInfo?.ViewModel is IDocumentViewModel viewModel)
            {
                await viewModel.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Marks the container selected and active and registers it as the current editor for
        /// application-wide commands.
        /// </summary>
        internal void SetAsActiveViewModel()
        {
            IsSelected = true;
            IsActive = true;
            AppContextProvider.CurrentContext.SetCurrentEditor(this);
        }

        public void SelectObjects(ICollection<Guid> objectIds)
        {
            // Ignored when the shown view does not support selection.
            if (SelectedViewInfo?.ViewModel is ISupportSelection supportSelectionViewModel)
            {
                supportSelectionViewModel.SelectObjects(objectIds);
            }
        }
    }
}
