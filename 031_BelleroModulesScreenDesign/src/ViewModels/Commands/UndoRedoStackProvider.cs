/*
 * Connects the screen editor's undo/redo requests to the undo stack of
 * AppContextProvider.CurrentContext. Undo and redo run while holding the application command lock.
 * Editor data sets are wrapped in DefaultUndoableCommand: PushDataToStackAsync uses
 * PushToUndoStack and then sends change notifications, while AddToStackAndExecuteAsync uses
 * AddToUndoStack. The two pass opposite boolean flags. Element adds and deletes are wrapped in
 * backup commands whose action kind comes from isPaste or isCut. Data-set commands use
 * ScreenUniqueId, so it must be set first, whereas add and delete read the screen id from the
 * editor context.
 */
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class UndoRedoStackProvider : EditorExtensionBase, IUndoRedoStackProvider
    {
        public Guid ScreenUniqueId { get; set; }

        /// <inheritdoc />
        public bool CanUndo(EditorContext editorContext) => AppContextProvider.CurrentContext.CanUndo();

        /// <inheritdoc />
        public bool CanRedo(EditorContext editorContext) => AppContextProvider.CurrentContext.CanRedo();

        /// <inheritdoc />
        public async Task UndoAsync(EditorContext editorContext)
        {
            // The lock is held until the undo completes and is released when the method exits.
            using var _ = await ApplicationContext.GetCommandLock().ConfigureAwait(true);

            await AppContextProvider.CurrentContext.Undo().ConfigureAwait(true);
        }

        /// <inheritdoc />
        public async Task RedoAsync(EditorContext editorContext)
        {
            using var _ = await ApplicationContext.GetCommandLock().ConfigureAwait(true);

            await AppContextProvider.CurrentContext.Redo().ConfigureAwait(true);
        }

        /// <inheritdoc />
        public Task PushDataToStackAsync(UndoRedoDataSet undoRedoDataSet)
        {
            // The check sits outside the async method, so a null argument throws right away rather
            // than through the returned task.
            if (undoRedoDataSet == null)
            {
                throw new ArgumentNullException(nameof(undoRedoDataSet));
            }

            return PushDataToStackCoreAsync(undoRedoDataSet);
        }

        private async Task PushDataToStackCoreAsync(UndoRedoDataSet undoRedoDataSet)
        {
            var command = new DefaultUndoableCommand(ScreenUniqueId, undoRedoDataSet, true);
            var editorContext = await ScreenDesignContext.Instance.GetScreenEditorContextAsync(ScreenUniqueId).ConfigureAwait(true);

            // Capacity follows the UndoData count, but OfType drops elements that are not
            // GraphicVisualBase, so the list can be shorter.
            var propertyObjects = new List<Domain.Core.PropertySystem.PropertyObject>(undoRedoDataSet.UndoData.Count);
            propertyObjects.AddRange(undoRedoDataSet.UndoData
                                                    .Select(d => editorContext.ScreenCanvas.ElementLookup[d.ElementId])
                                                    .OfType<GraphicVisualBase>()
                                                    .Select(g => g.Model));

            // The localization provider is attached before the command goes onto the stack.
            undoRedoDataSet.SetLocalizationProvider(GetCommandNameLocalizationProvider());
            AppContextProvider.CurrentContext.PushToUndoStack(command);

            // ToHashSet merges property names repeated across data entries into one set.
            var affectedProperties = undoRedoDataSet.UndoData.SelectMany(d => d.GetAffectedPropertyNames()).ToHashSet();
            // Change notification is sent only after the command is on the stack.
            await command.NotifyChangeAsync(propertyObjects, affectedProperties, editorContext).ConfigureAwait(true);
        }

        /// <inheritdoc />
        public Task AddToStackAndExecuteAsync(UndoRedoDataSet undoRedoDataSet)
        {
            if (undoRedoDataSet == null)
            {
                throw new ArgumentNullException(nameof(undoRedoDataSet));
            }

            undoRedoDataSet.SetLocalizationProvider(GetCommandNameLocalizationProvider());
            return AppContextProvider.CurrentContext.AddToUndoStack(new DefaultUndoableCommand(ScreenUniqueId, undoRedoDataSet, false));
        }

        /// <inheritdoc />
        public Task PushUndoableCommandToStack(object command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Only UndoCommand instances are accepted; any other type raises ArgumentException.
            if (!(command is UndoCommand undoableCommand))
            {
                throw new ArgumentException($"Type of {command} object is not supported.", nameof(command));
            }

            return AppContextProvider.CurrentContext.AddToUndoStack(undoableCommand);
        }

        /// <inheritdoc />
        public Task AddElementsWithCommand(EditorContext editorContext, IContainerElement container, IList<IElement> elements, bool isPaste)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            if (editorContext == null)
            {
                throw new ArgumentNullException(nameof(editorContext));
            }

            var screenId = GetScreenId(editorContext);
            // Cast throws InvalidCastException if any element is not a GraphicVisualBase.
            var graphicObjects = elements.Cast<GraphicVisualBase>().Select(e => e.Model).ToList(elements.Count);
            // A null container passes a null id. isPaste picks Paste over Add.
            return AppContextProvider.CurrentContext.AddToUndoStack(
                new AddWithBackupCommand(screenId, container?.Id, graphicObjects,
                    isPaste ? UndoableAction.Paste : UndoableAction.Add, true));
        }

        /// <inheritdoc />
        public Task DeleteElementsWithCommand(EditorContext editorContext, IList<IElement> elements, bool isCut)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            // First() throws on an empty list. The parent of the first element serves as the
            // container for all elements.
            var container = elements.First().GetParent();
            var appContext = AppContextProvider.CurrentContext;

            var screenId = GetScreenId(editorContext);
            return appContext.AddToUndoStack(new DeleteWithBackupCommand(screenId, container?.Id, elements, isCut ? UndoableAction.Cut : UndoableAction.Delete));
        }

        /// <summary>
        /// The id comes from the canvas's ScreenViewModel data context, not from ScreenUniqueId.
        /// </summary>
        private static Guid GetScreenId(EditorContext editorContext) => editorContext.ScreenCanvas.DataContext.Cast<ScreenViewModel>().ScreenUniqueId;

        /// <summary>
        /// Always returns the shared CommandLocalizationProvider.Default instance.
        /// </summary>
        private static ICommandNameLocalizationProvider GetCommandNameLocalizationProvider() => CommandLocalizationProvider.Default;
    }
}
