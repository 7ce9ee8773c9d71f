using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Bellero.Core.UndoRedo;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using BRASANO.Core.GraphicObjects;

// ReSharper disable InconsistentNaming
namespace Bellero.Modules.ScreenDesign.ViewModels.CopyPasteCommands
{
    /// <summary>
    /// Command to delete elements
    /// </summary>
    internal static class DeleteExecutor
    {
        /// <summary>
        /// Handles the CanExecute event of the Command. Checks if an element can be deleted or not
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        public static void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanDelete(e, out _);
        }

        private static bool CanDelete(
            RoutedEventArgs e,
            out ScreenCanvas screenCanvas)
        {
            screenCanvas = GetScreenCanvas(e);

            if (screenCanvas == null)
            {
                return false;
            }

            if (screenCanvas.SelectedItems.Count == 0)
            {
                return false;
            }

            // The root element can never be deleted, so a selection that includes it disables the
            // whole command.
            if (screenCanvas.RootElement != null && ScreenCanvas.GetIsSelected(screenCanvas.RootElement))
            {
                return false;
            }

            // A single non-removable item in the selection blocks the delete. Selected items that
            // are not GraphicVisualBase are not checked.
            return screenCanvas.SelectedItems.OfType<GraphicVisualBase>().All(x => x.IsRemovable);
        }

        /// <summary>
        /// Handles the Executed event of the Command. Deletes selected elements.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Event Arguments</param>
        public static void Delete(object sender, ExecutedRoutedEventArgs e)
        {
            // The check is repeated because Executed can run without a fresh CanExecute.
            if (!CanDelete(e, out var screenCanvas))
            {
                // The command cannot be executed in the current context.
                return;
            }

            var undoRedoStackProvider = screenCanvas.GetExtension<IUndoRedoStackProvider>();
            var items = GetItemsToBeDeleted(screenCanvas.SelectedItems);
            undoRedoStackProvider?.DeleteElementsWithCommand(
                GetContext(screenCanvas),
                items,
                e.Parameter is UndoableAction action && action == UndoableAction.DeleteAllTranslationsFor);
        }

        /// <summary>
        /// Optimize the set of elements to be deleted, removing children if their parents are going to be deleted.
        /// </summary>
        /// <param name="objects">The selected elements.</param>
        private static IList<IElement> GetItemsToBeDeleted(SelectedElementsCollection objects)
        {
            // When every child of a group is selected, the group is deleted instead of its
            // children. The walk then climbs through parent groups that have only one child, so no
            // empty groups are left behind. Distinct folds siblings that map to the same group.
            return objects
                .Select(x =>
                {
                    var parent = x.GetParent();
                    // This assumes every selected item has a parent, which holds because the root
                    // can never be in the selection here.
                    if (!parent.IsGroupObject)
                    {
                        return x;
                    }

                    if (parent.Children.Except(objects).Any())
                    {
                        return x;
                    }

                    var current = parent;

                    while ((current.GetParent()?.IsGroupObject ?? false)
                           && current.GetParent()?.Children.Count == 1)
                    {
                        current = current.GetParent();
                    }

                    return current;
                })
                .Distinct()
                .ToList()
                .ToList();
        }

        private static EditorContext GetContext(ScreenCanvas screenCanvas) =>
            EditorContext.FromScreen(screenCanvas);

        private static ScreenCanvas GetScreenCanvas(RoutedEventArgs e)
        {
            return EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
        }
    }
}
