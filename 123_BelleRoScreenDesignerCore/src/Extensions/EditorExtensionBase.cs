namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>The base of the extensions a host gives the screen editor.</summary>
    public abstract class EditorExtensionBase : IEditorExtension
    {
    }
}
