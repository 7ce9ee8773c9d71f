namespace Bellero.Core.PropertyInspector
{
    /// <summary>The variables module's editors of variable properties, which other modules' dialogs (the duplicate wizards) show too.</summary>
    public interface IVariablePropertyEditorProvider : IPropertyEditorProvider
    {
    }
}
