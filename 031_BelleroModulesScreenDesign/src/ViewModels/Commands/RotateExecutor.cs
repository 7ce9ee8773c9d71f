using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Rotation functionality shared between dynamic groups and HMI objects.
    /// </summary>
    internal static class RotateExecutor

    {
        private const int NinetyDegree = 90;
        /// <summary>
        /// A counter-clockwise quarter turn is applied as 270 degrees clockwise, so every rotation
        /// adds a positive angle.
        /// </summary>
        private const int Two70Degree = 270;
        private const int One80Degree = 180;

        /// <summary>
        /// Determines if the dynamic group or screen object can be rotated.
        /// </summary>
        /// <param name="sender">Contains WideViewModel from where can be taken the screen canvas.</param>
        /// <param name="e">Contains states from the routed event.</param>
        public static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled so that a missing canvas or an early return leaves the command
            // unavailable.
            e.CanExecute = false;

            var screenCanvas = GetScreenCanvas(e);
            if (screenCanvas is null)
            {
                return;
            }

            var selectedItems = screenCanvas.SelectedItems;
            // Needs at least one selected item and no immovable item in the selection; a single
            // immovable object disables rotation for the whole selection.
            e.CanExecute = selectedItems.Count > 0 && selectedItems.ImmovableObjectCount <= 0;
        }

        /// <summary>
        /// Rotates the selected object or objects by 90 grades clockwise.
        /// </summary>
        /// <param name="sender">Contains WideViewModel from where can be taken the screen canvas.</param>
        /// <param name="e">Contains states from the routed event.</param>
        public static void NinetyClockWise(object sender, ExecutedRoutedEventArgs e)
            => Rotate(NinetyDegree, e);

        /// <summary>
        /// Rotates the selected object or objects by 90 grades counter-clockwise.
        /// </summary>
        /// <param name="sender">Contains WideViewModel from where can be taken the screen canvas.</param>
        /// <param name="e">Contains states from the routed event.</param>
        public static void NinetyCounterClockWise(object sender, ExecutedRoutedEventArgs e)
            => Rotate(Two70Degree, e);

        /// <summary>
        /// Rotates the selected object or objects by 180 grades clockwise.
        /// </summary>
        /// <param name="sender">Contains WideViewModel from where can be taken the screen canvas.</param>
        /// <param name="e">Contains states from the routed event.</param>
        public static void OneEightyClockWise(object sender, ExecutedRoutedEventArgs e)
            => Rotate(One80Degree, e);

        /// <summary>
        /// Rotates every rotatable item in the selection by the given clockwise angle as one
        /// undoable step; items that are not rotatable are skipped without notice.
        /// </summary>
        public static void Rotate(int angle, RoutedEventArgs e)
        {
            var screenCanvas = GetScreenCanvas(e);
            if (screenCanvas is null)
            {
                return;
            }

            var elements = screenCanvas.SelectedItems.Where(x => x.IsRotatable).ToList();

            if (elements.Count == 0)
            {
                return;
            }

            // Redo holds the new angles and undo the current ones, both keyed by element id, so
            // undo restores the exact previous angle.
            var redo = new UndoRedoDataCollection(
                elements.Count,
                elements.Select(el => new RotateUndoRedoData(el.Id, GetNewAngle(angle, el.Angle))));
            var undo = new UndoRedoDataCollection(
                elements.Count,
                elements.Select(el => new RotateUndoRedoData(el.Id, el.Angle)));

            // The description is only given for a single element; a multi-element rotation passes
            // null.
            var undoRedoDataSet = new UndoRedoDataSet("RotateObjects", elements.Count == 1 ? elements[0].GetElementDescription() : null, undo, redo);
            var stackProvider = screenCanvas.GetExtension<IUndoRedoStackProvider>();
            // Nothing is pushed when the angles do not change, so no empty step lands on the undo
            // stack.
            if (undoRedoDataSet.IsChanged())
            {
                stackProvider.AddToStackAndExecuteAsync(undoRedoDataSet);
            }
        }

        /// <summary>
        /// Wraps the sum back into one turn, for example 270 + 180 = 450 becomes 90.
        /// </summary>
        private static int GetNewAngle(int angle, int previousAngle)
            => (previousAngle + angle).To360Angle();

        private static ScreenCanvas? GetScreenCanvas(RoutedEventArgs e)
            => EditorCommands.CommandTargetProvider?.GetScreenCanvas(e);
    }
}
