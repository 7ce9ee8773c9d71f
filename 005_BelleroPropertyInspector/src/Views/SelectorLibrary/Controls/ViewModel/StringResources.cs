namespace Bellero.PropertyInspector.Views.SelectorLibrary.Controls.ViewModel
{
    /// <summary>
    /// The texts of the selector controls under their resource keys: callers take a key by its
    /// name (nameof) to look the localized text up; the value is the English text.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>
        /// Undo/redo description of a changed selection; {0} is the property's display name.
        /// </summary>
        internal const string SELECTION_CHANGED = "{0} Selection Changed";
    }
}
