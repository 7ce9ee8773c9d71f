/*
 * Deletes the selected objects of a screen editor as one undoable step. CanDelete allows the
 * action only for a non-empty selection where every object is removable. Delete first collapses
 * the selection with DeleteItems, so a group whose children are all selected is removed as that
 * group. It then runs a DeleteCommand for each target and pushes them onto the undo group as one
 * CompositeCommand. Arrange is suspended on the editor view model during this work and reset in
 * finally, even on an early return or an exception.
 */
using Bellero.Infrastructure.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using System.Linq;
using WPFLocalizeExtension.Extensions;
using Bellero.Infrastructure.Constants;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DeleteExecutor : IDelete
    {
        private readonly IScreenOperation screenOperation;
        /// <summary>
        /// Optional and may stay null; it is only handed on to the CompositeCommand.
        /// </summary>
        private readonly IScreenFocusManager focusManager = null;

        public DeleteExecutor(IScreenOperation screenOperation, IScreenFocusManager screenFocusManager = null)
        {
            this.screenOperation = screenOperation;
            this.focusManager = screenFocusManager;
        }

        public bool CanDelete
        {
            get
            {
                if (screenOperation.ScreenInformation.SelectedObjects == null) return false;
                // All() would return true for an empty selection, so the empty case is rejected
                // here first.
                if (!screenOperation.ScreenInformation.SelectedObjects.Any()) return false;
                return screenOperation.ScreenInformation.SelectedObjects.All(x => x.IsRemovable);
            }
        }

        public void Delete()
        {
            IScreenEditorViewModel screenVm = null;
            try
            {
                screenVm = screenOperation.ScreenInformation as IScreenEditorViewModel;
                if (screenVm != null) screenVm.IsArrangeSuspended = true;

                var targets = DeleteItems(screenOperation.ScreenInformation.SelectedObjects);
                List<UndoableCommand> undoStack = new List<UndoableCommand>();

                string objectName = string.Empty;
                // Returning here pushes nothing, and the finally block still clears
                // IsArrangeSuspended.
                if (targets == null) return;

                if (targets.Any())
                {
                    objectName = targets[0]?.Model?.Name;
                }

                UndoableCommand command = null;
                foreach (var item in targets)
                {
                    command = new BRASANO.MiviTia.GraphicsDrawing.DeleteCommand(item.Model, item.Parent.Model, null);
                    // Redo(false) applies the deletion at once, and the command is kept so that
                    // undo can reverse it later.
                    command.Redo(false);
                    undoStack.Add(command);
                }

                // With one target the delete-panel text gets the object's name appended; with
                // several it is the delete-objects text; with none the plain delete-panel text
                // stays.
                string description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_DeletePanel);
                if (undoStack.Count == 1) description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_DeletePanel) + " " + objectName;
                else if (undoStack.Count > 1)
                    description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_DeleteObjects);

                // All deletions go in as one CompositeCommand, so a single undo restores them
                // together.
                screenOperation.CommandGroup.UndoGroup.Push(new CompositeCommand(undoStack, screenVm, focusManager)
                {
                    Description = description
                }, false, false);
                screenOperation.CommandGroup.DeleteGroup.CanExecuteChanged();

                screenOperation.ScreenInformation.Rescale(targets.First());
            }
            finally
            {
                if (screenVm != null) screenVm.IsArrangeSuspended = false;
            }
        }

        /// <summary>
        /// Maps each selected object to what should actually be deleted, then Distinct merges the
        /// duplicates. If the object's parent is a group and all of that group's children are
        /// selected, the group replaces the object. For example, with children A and B of group G
        /// both selected, both map to G and the result is [G].
        /// </summary>
        private IList<IGraphicObjectViewModel> DeleteItems(IEnumerable<IGraphicObjectViewModel> objects)
        {
            return objects.Select(x =>
            {
                if (x.Parent.IsGroupObject && !x.Parent.GraphicObjectViewModels.Except(objects).Any())
                {
                    // Climbs further while the next parent is a group holding only the current
                    // object. If G is the sole child of group H, the result becomes [H].
                    var current = x.Parent;
                    while (current.Parent.IsGroupObject && current.Parent.GraphicObjectViewModels.Count == 1) current = current.Parent;
                    return current;
                }
                else
                    return x;
            }).Distinct().ToList();
        }
    }
}
