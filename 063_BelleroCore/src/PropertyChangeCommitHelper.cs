using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Bellero.Core
{
    /// <summary>Writes an edit still pending in the focused text box back to its source before the view changes.</summary>
    public static class PropertyChangeCommitHelper
    {
        /// <param name="explicitOnly">Only a binding that waits for an explicit update is written; otherwise also one that waits for the focus to leave.</param>
        public static void CommitChanges(bool explicitOnly = false)
        {
            if (!(Keyboard.FocusedElement is TextBox textBox))
            {
                return;
            }

            var expression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            if (expression == null || (explicitOnly && expression.ParentBinding.UpdateSourceTrigger != UpdateSourceTrigger.Explicit))
            {
                return;
            }

            expression.UpdateSource();
        }

        private static bool _isGlobalMouseDownHooked;

        /// <summary>
        /// From now on a mouse press in any window commits the pending edit of the focused text box first, so a click
        /// elsewhere never loses what was typed. Hooking twice has no further effect.
        /// </summary>
        public static void HookGlobalMouseDown()
        {
            if (_isGlobalMouseDownHooked)
            {
                return;
            }

            _isGlobalMouseDownHooked = true;
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler((_, __) => CommitChanges()), true);
        }
    }
}
