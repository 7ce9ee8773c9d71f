/*
 * Defines the block editor's routed UI commands as static fields, each created once with its field
 * name as text and name, owned by this class; two carry Ctrl+Shift key gestures.
 */
using System.Windows.Input;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    public static class BlockEditorCommands
    {
        public static readonly RoutedUICommand AddComment = CreateCommand(nameof(AddComment), Gesture(Key.C, ModifierKeys.Control | ModifierKeys.Shift));
        public static readonly RoutedUICommand DeleteComment = CreateCommand(nameof(DeleteComment), Gesture(Key.U, ModifierKeys.Control | ModifierKeys.Shift));
        public static readonly RoutedUICommand ToggleCommentVisibility = CreateCommand(nameof(ToggleCommentVisibility));
        /// <summary>
        /// Reuses the framework's existing NavigationCommands.Zoom, so its own name and gestures
        /// apply.
        /// </summary>
        public static readonly RoutedUICommand Zoom = NavigationCommands.Zoom;
        public static readonly RoutedUICommand ZoomToNormal = CreateCommand(nameof(ZoomToNormal));
        /// <summary>
        /// Named "GoTo" rather than after the field, and exposed as ICommand.
        /// </summary>
        public static readonly ICommand GoToSection = CreateCommand("GoTo");

        /// <summary>
        /// A gesture is wrapped in a new collection; without one, no gestures are attached.
        /// </summary>
        private static RoutedUICommand CreateCommand(string text, InputGesture gesture = null) =>
            gesture != null
                ? new RoutedUICommand(text, text, typeof(BlockEditorCommands), new InputGestureCollection { gesture })
                : new RoutedUICommand(text, text, typeof(BlockEditorCommands));

        private static InputGesture Gesture(Key key, ModifierKeys modifierKeys = ModifierKeys.None) =>
            new KeyGesture(key, modifierKeys);
    }
}
