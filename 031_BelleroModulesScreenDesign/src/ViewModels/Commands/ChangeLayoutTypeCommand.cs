/*
 * Undoable command that swaps container elements for new containers of a different layout type. On
 * its first redo it backs up the affected objects. Each redo or undo then calls the screen service
 * to rebuild each container's model, creates a fresh visual and moves the old children into it.
 * Each replacement is written back into the caller's element list, so later undo and redo steps
 * work on the current visuals. Undo relies on that backup, so a redo must run before any undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Change the layout type of the selected screen element.
    /// </summary>
    /// <seealso cref="ScreenElementPropertyChangeCommand" />
    internal class ChangeLayoutTypeCommand : ScreenElementPropertyChangeCommand
    {
        /// <summary>
        /// Created on the first redo and reused afterwards; it holds the serialized container
        /// objects without their children and is released in CleanUp.
        /// </summary>
        private BackupProvider _backupProvider;

        public ChangeLayoutTypeCommand(ApplyPatchParams setValueParams, Guid screenId)
            : base(setValueParams, screenId)
        {
            // To support read-only scenario when the selection feature is disabled
            AlwaysSelectElement = true;
        }

        /// <summary>
        /// The integer is cast to the grid or the normal screen enum, chosen by the current
        /// container type, and that member's name is then parsed as a LayoutType. Any other
        /// container type, or a name that does not parse, throws NotSupportedException.
        /// </summary>
        private static LayoutType ConvertValueToLayout(LayoutType containerType, int value)
        {
            switch (containerType)
            {
                case LayoutType.Grid:
                case LayoutType.MasterGrid:
                {
                    if (PrimitiveValueConverter.TryConvert(((GridScreenType)value).ToString(), out LayoutType newLayoutType))
                    {
                        return newLayoutType;
                    }

                    break;
                }

                case LayoutType.MainWindowContainer:
                case LayoutType.CanvasWindowContainer:
                case LayoutType.OverlayWindowContainer:
                case LayoutType.Container:
                {
                    if (PrimitiveValueConverter.TryConvert(((NormalScreenType)value).ToString(), out LayoutType newLayoutType))
                    {
                        return newLayoutType;
                    }

                    break;
                }

                default:
                    throw new NotSupportedException("Changing layout type not supported.");
            }

            // Reached only when the conversion in a grid or container case failed.
            throw new NotSupportedException("Changing layout type not supported.");
        }

        /// <summary>
        /// Perform redo of the change value command asynchronous.
        /// </summary>
        /// <param name="editorContext">Editor context.</param>
        /// <param name="elements">Collection of elements.</param>
        /// <returns>Task to handle the redo.</returns>
        protected override async Task<bool> PerformRedoOverrideAsync(
            ScreenEditorContext editorContext,
            IList<IElement> elements)
        {
            // The backup is taken once, so every later undo restores the state from before the
            // first execution rather than from an intermediate redo.
            if (_backupProvider == null)
            {
                await CreateBackupAsync().ConfigureAwait(true);
            }

            // NewValues holds the target layout value for each element id.
            return await PerformActionAsync(editorContext, elements, NewValues, null).ConfigureAwait(true);
        }

        private async Task<bool> PerformActionAsync(
            ScreenEditorContext editorContext,
            IList<IElement> elements,
            object value,
            IDictionary<Guid, GraphicObject> backup)
        {
            // Any value that is not a per-element collection changes nothing and reports failure.
            if (!(value is UndoRedoValueCollection undoRedoValue))
            {
                return false;
            }

            for (var idx = 0; idx < elements.Count; idx++)
            {
                var element = elements[idx];
                // A missing or non-numeric value becomes 0, which then goes through the same
                // layout conversion.
                var intVal = PrimitiveValueConverter.TryConvertToNumber<int>(undoRedoValue.GetValue(element.Id))
                    .GetValueOrDefault();

                var newElement = await ChangeLayoutTypeAsync(element, editorContext, intVal, backup)
                    .ConfigureAwait(true);
                // The old visual has been detached, so the list must reference the replacement for
                // the next undo or redo.
                elements[idx] = newElement;
            }

            return true;
        }

        private async Task<IElement> ChangeLayoutTypeAsync(
            IElement element,
            ScreenEditorContext editorContext,
            int intVal,
            IDictionary<Guid, GraphicObject> backup)
        {
            // The element must be a container visual whose model SubType parses as a LayoutType.
            var containerModel = element.To<ContainerGraphicVisual>();

            if (!containerModel.Model.SubType.TryParseToEnum(out LayoutType containerType))
            {
                throw new NotSupportedException("Changing layout type not supported.");
            }

            var layoutType = ConvertValueToLayout(containerType: containerType, intVal);
            // Same layout: the element is returned as is and the service is not called.
            if (layoutType == containerType)
            {
                return element; // no change
            }

            // Selection is cleared before the old container leaves the visual tree.
            editorContext.ViewModel.ClearSelection();
            var containerChildren = containerModel.Children.ToList();
            var parent = containerModel.GetParent();
            var parentChildren = parent?.Children;
            var parentChildrenDisabler = parentChildren as IContainerGraphicVisualChildren;
            var containerChildrenDisabler = containerModel.Children as IContainerGraphicVisualChildren;

            // Model-children sync is switched off on both the parent's and the container's child
            // collections while visuals are removed and re-added. The finally block switches it
            // back on, even if the service call throws.
            try
            {
                if (parentChildrenDisabler != null)
                {
                    parentChildrenDisabler.EnableModelChildrenSync = false;
                }

                if (containerChildrenDisabler != null)
                {
                    containerChildrenDisabler.EnableModelChildrenSync = false;
                }

                // Remove from the parent first
                if (parent == null)
                {
                    // A container without a parent sits directly on the canvas as its root.
                    editorContext.ScreenCanvas.Children.Remove(containerModel);
                }
                else
                {
                    parent.Children.Remove(containerModel);
                }

                containerModel.Children.Clear();

                GraphicObject newModel;
                // A null backup means redo. Undo passes the stored model for this container id,
                // and the dictionary indexer throws if that id is missing.
                if (backup == null)
                {
                    // Redo
                    newModel = await editorContext.ScreenService.ChangeLayoutTypeAsync(
                        containerModel.Id,
                        layoutType).ConfigureAwait(true);
                }
                else
                {
                    // Undo
                    var backupModel = backup[containerModel.Id];
                    newModel = await editorContext.ScreenService.ChangeLayoutTypeAsync(
                        containerModel.Id,
                        layoutType,
                        backupModel).ConfigureAwait(true);
                }

                // The returned model is built into a complete visual tree before the saved
                // children are added to it.
                var newContainer = GraphicObjectFactory.CreateVisual(newModel, isCompleteTree: true).To<ContainerGraphicVisual>();
                newContainer.Children.AddRange(containerChildren);

                if (parent == null)
                {
                    editorContext.ScreenCanvas.Children.Add(newContainer);
                    // Only a root container becomes the canvas RootElement and triggers a
                    // LayoutTypeChangedEventArgs for this screen. Nested containers are just
                    // re-added to their parent.
                    editorContext.ScreenCanvas.RootElement = newContainer;
                    ScreenDesignContext.Instance.EventManager.Publish(
                        new LayoutTypeChangedEventArgs(this.ScreenId));
                }
                else
                {
                    parent.Children.Add(newContainer);
                }

                return newContainer;
            }
            finally
            {
                if (parentChildrenDisabler != null)
                {
                    parentChildrenDisabler.EnableModelChildrenSync = true;
                }

                if (containerChildrenDisabler != null)
                {
                    containerChildrenDisabler.EnableModelChildrenSync = true;
                }
            }
        }

        /// <summary>
        /// Perform undo of the change value command asynchronous.
        /// </summary>
        /// <param name="editorContext">Editor context.</param>
        /// <param name="elements">Collection of elements.</param>
        /// <returns>Task to handle the undo.</returns>
        protected override async Task<bool> PerformUndoOverrideAsync(
            ScreenEditorContext editorContext,
            IList<IElement> elements)
        {
            // Backed-up objects are keyed by UniqueId, while the lookup in ChangeLayoutTypeAsync
            // uses the container's Id, so the two must match. _backupProvider is dereferenced
            // without a null check.
            var backup = await _backupProvider.DeserializePropertyObjectsAsync<GraphicObject>()
                .ToDictionaryAsync(g => g.UniqueId).ConfigureAwait(true);
            return await PerformActionAsync(editorContext, elements, OldValues, backup).ConfigureAwait(true);
        }

        public override void CleanUp()
        {
            // Releases the backup before the base cleanup runs.
            _backupProvider?.CleanUp();
            base.CleanUp();
        }

        private Task CreateBackupAsync()
        {
            // Any earlier backup is released before a new one is taken.
            _backupProvider?.CleanUp();
            // With includeChildren false, only the selected container objects are stored, not
            // their descendants.
            _backupProvider = new BackupProvider(
                new GraphicObjectBackupData(StoreInfo, ScreenId, ObjectIds, includeChildren: false));

            return _backupProvider.CreateBackup();
        }
    }
}
