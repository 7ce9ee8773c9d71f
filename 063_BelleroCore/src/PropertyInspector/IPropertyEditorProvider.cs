namespace Bellero.Core.PropertyInspector
{
    /// <summary>Gives the property inspector the editors of a module's own properties (a module's editor or explorer hands it over).</summary>
    public interface IPropertyEditorProvider
    {
        /// <summary>The editor of the property in <paramref name="editorItemContext"/>; null for the default one.</summary>
        PropertyEditorInfo GetPropertyEditorInfo(PropertyEditorItemContext editorItemContext);
    }
}
