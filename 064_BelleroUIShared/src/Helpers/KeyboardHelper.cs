using System.Windows.Input;

namespace Bellero.UI.Shared.Helpers
{
    /// <summary>The modifier keys held down, as keyboard shortcuts test them.</summary>
    public static class KeyboardHelper
    {
        /// <summary>Whether Control is the only modifier key held down.</summary>
        public static bool IsOnlyControl() => Keyboard.Modifiers == ModifierKeys.Control;

        /// <summary>Whether Alt and Control are the only modifier keys held down.</summary>
        public static bool IsOnlyAltControl() => Keyboard.Modifiers == (ModifierKeys.Alt | ModifierKeys.Control);
    }
}
