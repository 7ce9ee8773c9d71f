/*
 * Declares the screen editor's routed commands as static fields and binds each one to its
 * handlers. Each command is a RoutedUICommand whose name and text are its field name, and some
 * carry Ctrl or Alt+Shift key gestures. GetCommandBindingsOverride appends this class's bindings
 * after those from the base class. Most handlers are static executor methods. Bring-to-view is
 * handled here against the active screen canvas taken from ScreenDesignContext.Instance.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using BelleRo.ScreenDesigner.Core.Extensions;
using Bellero.Modules.ScreenDesign.ViewModels.CopyPasteCommands;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    public class ScreenEditorCommands : EditorCommands
    {
        #region Static RoutedCommands

        /// <summary>
        /// The ordering commands get no key gesture, because CreateCommand's inputGestures
        /// parameter defaults to null.
        /// </summary>
        public static readonly RoutedCommand BringToFront = CreateCommand(nameof(BringToFront));
        public static readonly RoutedCommand BringForward = CreateCommand(nameof(BringForward));

        public static readonly RoutedCommand SendToBack = CreateCommand(nameof(SendToBack));
        public static readonly RoutedCommand SendBackward = CreateCommand(nameof(SendBackward));

        /// <summary>
        /// KeyGesture is not defined in this class; its result is passed as the
        /// InputGestureCollection argument of CreateCommand. Group is Ctrl+G and UnGroup is Ctrl+U.
        /// </summary>
        public static readonly RoutedCommand Group = CreateCommand(nameof(Group), KeyGesture(Key.G, ModifierKeys.Control));
        public static readonly RoutedCommand UnGroup = CreateCommand(nameof(UnGroup), KeyGesture(Key.U, ModifierKeys.Control));

        /// <summary>
        /// The alignment gestures are all Alt+Shift plus a letter: L, E and R for the horizontal
        /// edges and centre, and T, M and B for the vertical ones.
        /// </summary>
        public static readonly RoutedCommand AlignLeft = CreateCommand(nameof(AlignLeft), KeyGesture(Key.L, ModifierKeys.Alt | ModifierKeys.Shift));
        public static readonly RoutedCommand AlignCenter = CreateCommand(nameof(AlignCenter), KeyGesture(Key.E, ModifierKeys.Alt | ModifierKeys.Shift));
        public static readonly RoutedCommand AlignRight = CreateCommand(nameof(AlignRight), KeyGesture(Key.R, ModifierKeys.Alt | ModifierKeys.Shift));

        public static readonly RoutedCommand AlignTop = CreateCommand(nameof(AlignTop), KeyGesture(Key.T, ModifierKeys.Alt | ModifierKeys.Shift));
        public static readonly RoutedCommand AlignMiddle = CreateCommand(nameof(AlignMiddle), KeyGesture(Key.M, ModifierKeys.Alt | ModifierKeys.Shift));
        public static readonly RoutedCommand AlignBottom = CreateCommand(nameof(AlignBottom), KeyGesture(Key.B, ModifierKeys.Alt | ModifierKeys.Shift));

        /// <summary>
        /// The distribute, bring-to-view, rotation, search and mask commands have no key gestures.
        /// </summary>
        public static readonly RoutedCommand DistributeHorizontally = CreateCommand(nameof(DistributeHorizontally));
        public static readonly RoutedCommand DistributeVertically   = CreateCommand(nameof(DistributeVertically));
        
        public static readonly RoutedCommand BringSelectedElementToView   = CreateCommand(nameof(BringSelectedElementToView));

        
        public static readonly RoutedCommand NinetyClockWise        = CreateCommand(nameof(NinetyClockWise));
        public static readonly RoutedCommand NinetyCounterClockWise = CreateCommand(nameof(NinetyCounterClockWise));
        public static readonly RoutedCommand OneEightyClockWise     = CreateCommand(nameof(OneEightyClockWise));

        /// <summary>
        /// This reuses WPF's built-in ApplicationCommands.Delete instead of creating a command. It
        /// keeps that command's standard Delete-key gesture, and any element invoking
        /// ApplicationCommands.Delete reaches the Delete binding made below.
        /// </summary>
        public static readonly RoutedCommand Delete = ApplicationCommands.Delete;

        public static readonly RoutedCommand QuickReferenceSearch = CreateCommand(nameof(QuickReferenceSearch));
        public static readonly RoutedCommand MaskTheObject = CreateCommand(nameof(MaskTheObject));

        #endregion


        /// <summary>
        /// The base bindings are copied into a new list before this class's bindings are appended,
        /// so the base collection itself is not changed. Base bindings come first: if the base
        /// returns 5, the result holds 5 + 21 = 26.
        /// </summary>
        protected override IList<CommandBinding> GetCommandBindingsOverride()
        {
            var bindings = new List<CommandBinding>(base.GetCommandBindingsOverride());
            bindings.AddRange(GetCommandBindingsCore());
            return bindings;
        }

        /// <summary>
        /// The owner type is ScreenEditorCommands, and a null gesture collection yields a command
        /// without gestures.
        /// </summary>
        private static RoutedCommand CreateCommand(string commandName, InputGestureCollection inputGestures = null)
        {
            return new RoutedUICommand(commandName, commandName, typeof(ScreenEditorCommands), inputGestures);
        }

        /// <summary>
        /// Builds a new array of 21 bindings on every call. Several commands share one CanExecute
        /// handler, such as CanAlign for all six alignments, CanDistribute for both distributions
        /// and RotateExecutor.CanExecute for all three rotations.
        /// </summary>
        private IList<CommandBinding> GetCommandBindingsCore()
        {
            return new[]
            {
                CreateBinding(BringToFront, ElementOrderingExecutor.BringToFront, ElementOrderingExecutor.CanBringToFront),
                CreateBinding(BringForward, ElementOrderingExecutor.BringForward, ElementOrderingExecutor.CanBringForward),

                CreateBinding(SendToBack, ElementOrderingExecutor.SendToBack, ElementOrderingExecutor.CanSendToBack),
                CreateBinding(SendBackward, ElementOrderingExecutor.SendBackward, ElementOrderingExecutor.CanSendBackward),

                CreateBinding(Group, GroupingExecutor.Group, GroupingExecutor.CanGroup),
                CreateBinding(UnGroup, GroupingExecutor.UnGroup, GroupingExecutor.CanUnGroup),

                CreateBinding(AlignLeft, AlignmentExecutor.AlignLeft, AlignmentExecutor.CanAlign),
                CreateBinding(AlignCenter, AlignmentExecutor.AlignCenter, AlignmentExecutor.CanAlign),
                CreateBinding(AlignRight, AlignmentExecutor.AlignRight, AlignmentExecutor.CanAlign),

                CreateBinding(AlignTop, AlignmentExecutor.AlignTop, AlignmentExecutor.CanAlign),
                CreateBinding(AlignMiddle, AlignmentExecutor.AlignMiddle, AlignmentExecutor.CanAlign),
                CreateBinding(AlignBottom, AlignmentExecutor.AlignBottom, AlignmentExecutor.CanAlign),

                CreateBinding(DistributeHorizontally, AlignmentExecutor.DistributeHorizontally, AlignmentExecutor.CanDistribute),
                CreateBinding(DistributeVertically,   AlignmentExecutor.DistributeVertically,   AlignmentExecutor.CanDistribute),

                CreateBinding(BringSelectedElementToView,ExecuteBringSelectedElementToView,CanBringSelectedElementToView),

                CreateBinding(Delete, CopyPasteCommands.DeleteExecutor.Delete, CopyPasteCommands.DeleteExecutor.CanDelete),

                CreateBinding(NinetyClockWise, RotateExecutor.NinetyClockWise, RotateExecutor.CanExecute),
                CreateBinding(NinetyCounterClockWise, RotateExecutor.NinetyCounterClockWise, RotateExecutor.CanExecute),
                CreateBinding(OneEightyClockWise, RotateExecutor.OneEightyClockWise, RotateExecutor.CanExecute),

                CreateBinding(QuickReferenceSearch, QuickReferenceSearchExecutor.Search, QuickReferenceSearchExecutor.CanSearch),
                // No file holds the mask's own step (what masking does to the object): the binding has no Executed handler.
                CreateBinding(MaskTheObject, null, MaskObjectExecutor.CanMaskTheObject),
            };
        }

        /// <summary>
        /// CanExecute is true only when a canvas is active, at least one item is selected and the
        /// canvas's root element is not itself selected. For example, two selected items with the
        /// root unselected give true. With no active canvas it is false.
        /// </summary>
        private static void CanBringSelectedElementToView(object sender, CanExecuteRoutedEventArgs e)
        {
            var canvas = ScreenDesignContext.Instance.GetActiveScreenCanvas();
            if (canvas != null)
                e.CanExecute = canvas.SelectedItems.Count > 0 && !BelleRo.ScreenDesigner.Core.Editor.ScreenCanvas.GetIsSelected(canvas.RootElement);
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// Scrolls the active canvas's view to the current selection through its ZoomPanController,
        /// and does nothing when no canvas is active.
        /// </summary>
        private static void ExecuteBringSelectedElementToView(object sender, ExecutedRoutedEventArgs e)
        {
            var canvas = ScreenDesignContext.Instance.GetActiveScreenCanvas();
            if (canvas != null)
                canvas.ZoomPanController.ScrollIntoView(canvas.SelectedItems, true);
        }

        /// <summary>
        /// Picks the CommandBinding constructor by whether a CanExecute handler is supplied. With a
        /// null onCanExecute, the two-argument form is used and only the Executed handler is
        /// attached.
        /// </summary>
        private static CommandBinding CreateBinding(ICommand command,
            ExecutedRoutedEventHandler onExecute,
            CanExecuteRoutedEventHandler onCanExecute)
        {
            return onCanExecute == null
                ? new CommandBinding(command, onExecute)
                : new CommandBinding(command, onExecute, onCanExecute);
        }
    }
}
