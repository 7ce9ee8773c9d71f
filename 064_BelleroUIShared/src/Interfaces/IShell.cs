namespace Bellero.UI.Shared.Interfaces
{
    /// <summary>The designer's main window.</summary>
    public interface IShell
    {
        bool IsLoaded { get; }

        void Show();

        void Activate();

        /// <summary>The text-script editor got (or lost) the keyboard focus: the window's own key bindings step aside (or come back).</summary>
        void ModifyInputBindingsOnTextScriptEditorFocusChanged(bool isEditorFocused);
    }
}
