/*
 * Base class for undo commands that act on elements of one screen. Undo and redo both run through
 * ExecuteCommand. It resolves the open screen's editor context, commits pending arrow-key edits,
 * runs the subclass's PerformUndo or PerformRedo, marks the screen dirty and selects the returned
 * elements. InitialExecution tells the first run apart from later undo/redo runs, and selection is
 * skipped on that first run unless AlwaysSelectElement is set. The returned elements are kept as
 * navigation identifiers for GetViewToNavigateOverride until CleanUp clears them.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Bellero.Shared.Extensions;
    using BelleRo.ScreenDesigner.Core.Contracts;
    using BelleRo.ScreenDesigner.Core.Editor;
    using Domain.Core.Common;

    public abstract class ScreenElementUndoableCommand : UndoCommand
    {
        /// <summary>
        /// Identifiers from the last successful run. They stay null before any run, after CleanUp,
        /// or when the subclass returned null elements.
        /// </summary>
        private IList<NavigationObjectIdentifier> _objectIdentifiers;

        /// <summary>
        /// Set by subclasses to force selection even on the initial execution.
        /// </summary>
        protected bool AlwaysSelectElement;

        /// <summary>
        /// Gets the screen ID.
        /// </summary>
        public Guid ScreenId { get; }

        /// <summary>
        /// Gets the name of the property. Can be the name of a virtual property (Position) or real property (X).
        /// </summary>
        protected string PropertyName { get; }

        /// <summary>
        /// Whether this is the initial execution of the undoable command. First execution is directly on mouse up. Following ones are on undo/redo.
        /// </summary>
        protected bool InitialExecution = true;

        protected ScreenElementUndoableCommand(Guid screenId, string propertyName)
        {
            ScreenId = screenId;
            PropertyName = propertyName;
        }

        /// <summary>
        /// Throws NotSupportedException when the screen has no editor context. ExecuteCommand does
        /// not catch this, so it reaches the caller.
        /// </summary>
        protected async Task<ScreenEditorContext> GetScreenEditorContextAsync(CancellationToken cancellationToken)
            => await ScreenDesignContext.Instance.GetScreenEditorContextAsync(ScreenId, cancellationToken).ConfigureAwait(true)
               ?? throw new NotSupportedException("Screen not opened.");

        protected sealed override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
            => ExecuteCommand((editorContext) => PerformUndo(editorContext), cancellationToken);

        protected sealed override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
            => ExecuteCommand((editorContext) => PerformRedo(editorContext), cancellationToken);

        private async Task<bool> ExecuteCommand(
            ExecuteCallback action,
            CancellationToken cancellationToken)
        {
            try
            {
                // The flag is cleared before any await. Even if this run is cancelled or throws,
                // the next call is treated as an undo/redo.
                var noBackup = InitialExecution;
                InitialExecution = false;
                var editorContext = await GetScreenEditorContextAsync(cancellationToken).ConfigureAwait(true);
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                // Pending arrow-key edits are committed first, so the subclass acts on the canvas
                // as it stands after them.
                await editorContext.ScreenCanvas.CommitArrowKeyChanges().ConfigureAwait(true);
                var (result, elements) = await action(editorContext).ConfigureAwait(true);
                // On failure the screen is not marked dirty, and the selection and stored
                // identifiers stay unchanged.
                if (!result)
                {
                    return false;
                }

                await MarkScreenAsDirtyAsync(editorContext).ConfigureAwait(true);
                // Example: the first run has noBackup true, so nothing is selected unless
                // AlwaysSelectElement is set. A later undo has noBackup false and selects the
                // elements.
                if (!noBackup || this.AlwaysSelectElement)
                {
                    Select(editorContext.ScreenCanvas, elements);
                }

                // A null element list leaves the identifiers null, so navigation receives null.
                _objectIdentifiers = elements?.Select(x => new NavigationObjectIdentifier(ObjectType.GraphicObject, x.Type, x.Id, ScreenId, PropertyName)).ToList();
                return true;
            }
            catch (TaskCanceledException)
            {
                // Only TaskCanceledException is turned into false; other exceptions propagate.
                return false;
            }
        }

        private delegate Task<(bool, IList<IElement>)> ExecuteCallback(ScreenEditorContext editorContext);

        private static Task MarkScreenAsDirtyAsync(ScreenEditorContext editorContext) => editorContext.ScreenService.NotifyChangesAsync();

        private static void Select(ScreenCanvas screenCanvas, IList<IElement> elements)
        {
            // A null or empty list leaves the current selection untouched.
            if (elements is { Count: > 0 })
            {
                screenCanvas.SelectedItems.SelectOnly(elements);
            }
        }

        protected static Exception InvalidDataException() => new InvalidOperationException("Unexpected data while performing undo.");

        protected override NavigateToViewEventArgs GetViewToNavigateOverride() => NavigationHelper.GetGraphicObjectNavigationArgs(ScreenId, _objectIdentifiers);

        protected abstract Task<(bool, IList<IElement>)> PerformUndo(ScreenEditorContext editorContext);

        protected abstract Task<(bool, IList<IElement>)> PerformRedo(ScreenEditorContext editorContext);

        /// <summary>
        /// Maps each id through ElementLookup and keeps the order of objectIds. The result list is
        /// sized to the id count.
        /// </summary>
        internal static IList<IElement> GetElements(ScreenCanvas screenCanvas,
            [Bellero.Core.Annotations.NotNull] IList<Guid> objectIds)
        {
            if (screenCanvas == null)
            {
                throw new ArgumentNullException(nameof(screenCanvas));
            }
            if (objectIds == null)
            {
                throw new ArgumentNullException(nameof(objectIds));
            }

            return objectIds.Select(objectId => screenCanvas.ElementLookup[objectId]).ToList(objectIds.Count);
        }

        /// <summary>
        /// Drops the stored navigation identifiers before the base cleanup runs.
        /// </summary>
        public override void CleanUp()
        {
            _objectIdentifiers = null;
            base.CleanUp();
        }
    }
}
