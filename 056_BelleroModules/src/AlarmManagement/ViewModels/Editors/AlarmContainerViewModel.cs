/*
 * Hosts the alarm editor tabs and sends each edit, clipboard, patch and initialization request to
 * the tab view model currently selected through SelectedViewInfo, so behaviour depends on what
 * that view model implements. With no selection, or a selection lacking the needed interface, the
 * queries answer false, DisplayName is null, and Copy and Paste return null instead of a task.
 * Object-modified notifications are first filtered by object type and then passed to every hosted
 * view, not only the selected one. InitializeViewAsync acts only on the selected tab, so a tab
 * must be selected before it is called.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Domain.Core.Common;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors
{
    /// <summary>
    /// Container class for all the alarm document tabs.
    /// </summary>
    /// <seealso cref="Bellero.Core.TabManagement.ContainerViewModelBase" />
    /// <seealso cref="IDocumentViewModel" />
    /// <seealso cref="IRequiresObjectModifiedNotification" />
    internal class AlarmContainerViewModel : ContainerViewModelBase, IDocumentViewModel, IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// Object types whose changes affect this container; IsViewImpactedByChange intersects a
        /// change's type list with this set.
        /// </summary>
        private readonly ObjectType[] _typesSupportedInDocumentView = { ObjectType.AlarmGroup, ObjectType.Alarm};

        #region IDocumentViewModel

        /// <inheritdoc />
        public override string DisplayName
        {
            // The container shows the selected tab's name; it is null when nothing is selected or
            // the selected view model is not an EditableDocumentViewModelBase.
            get { return (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.DisplayName; }
        }

        #endregion IDocumentViewModel

        #region IEditable

        /// <inheritdoc />
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            return editable != null && editable.BeforePaste(clipboardInfo);
        }

        /// <inheritdoc />
        public override bool CanCopy()
        {
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            return editable != null && editable.CanCopy();
        }

        /// <inheritdoc />
        public override bool CanDelete()
        {
            // Deletion is allowed only for the listed alarm view models, each deciding for itself;
            // the operation log, any other view model and a missing selection all return false.
            return SelectedViewInfo?.ViewModel switch
            {
                OperationLogViewModel _ => false,
                AllAlarmViewModel all => all.CanDelete(),
                AlarmGroupViewModel alarmGroup => alarmGroup.CanDelete(),
                BoolAlarmViewModel alarm => alarm.CanDelete(),
                LevelAlarmViewModel viewModel => viewModel.CanDelete(),
                _ => false
            };
        }

        /// <inheritdoc />
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            return editable != null && editable.CanPaste(clipboardInfo);
        }

        /// <inheritdoc />
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            return editable?.Copy(undoableAction, cancellationToken);
        }

        /// <inheritdoc />
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // CanDelete is checked again here, so a call made while the operation log or an
            // unknown view is selected completes without deleting anything.
            return CanDelete()
                       ? (SelectedViewInfo?.ViewModel as IEditable)?.Delete(undoableAction, cancellationToken)
                       : Task.CompletedTask;
        }

        /// <inheritdoc />
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<AlarmPropertyEditorProvider>();
        }

        /// <inheritdoc />
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            var objectTypes = objectModifiedEventArgs.ObjectTypes;
            // Example: types {Alarm, Folder} share Alarm with the supported set and return true;
            // {Folder} alone, or a null list, return false.
            return objectTypes != null && _typesSupportedInDocumentView.Intersect(objectTypes).Any();
        }

        /// <summary>
        /// Decides whether hosted views must be notified, and is broader than
        /// IsViewImpactedByChange: Folder, ProductionType and Converter changes also qualify, so
        /// {Converter} returns true here but false there, while a null type list means nothing to
        /// refresh.
        /// </summary>
        private static bool IsViewRefreshRequired(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            var objectTypes = objectModifiedEventArgs.ObjectTypes;
            if (objectTypes == null)
            {
                return false;
            }

            if (objectTypes.Contains(ObjectType.Folder) || objectTypes.Contains(ObjectType.Folder))
            {
                return true;
            }
            if (objectTypes.Contains(ObjectType.Alarm) || objectTypes.Contains(ObjectType.AlarmGroup))
            {
                return true;
            }
            return objectTypes.Contains(ObjectType.Folder) || objectTypes.Contains(ObjectType.ProductionType) || objectTypes.Contains(ObjectType.Converter);

        }

        /// <inheritdoc />
        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (!(SelectedViewInfo?.ViewModel is IDocumentViewModel documentViewModel))
            {
                return;
            }

            await documentViewModel.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired).ConfigureAwait(true);
            // The name comes from the inner view model, so bindings are told to re-read it only
            // after that view has finished initializing.
            OnPropertyChanged(nameof(DisplayName));

        }


        /// <inheritdoc />
        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (!IsViewRefreshRequired(objectModifiedEventArgs))
            {
                return Task.CompletedTask;
            }

            
            var views = ViewInfos;
            // Every hosted view that accepts notifications receives the change, not only the
            // selected one; views that do not implement the interface are skipped.
            views?.Select(v => v.ViewModel).OfType<IRequiresObjectModifiedNotification>().ForEach(vm =>
                                                                                                  {
                                                                                                      vm.OnObjectModifiedAsync(objectModifiedEventArgs);
                                                                                                  });

            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            return editable?.Paste(clipboardInfo, cancellationToken);
        }

        /// <inheritdoc />
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
           
            var editable = SelectedViewInfo?.ViewModel as IEditable;
            // Unlike Copy and Paste, a missing editable view gives a completed task holding null,
            // meaning no undo command is produced.
            return editable != null ? editable.CreatePatchCommandAsync(patchParams) : Task.FromResult<UndoCommand>(null);
        }
        #endregion IEditable


    }
}
