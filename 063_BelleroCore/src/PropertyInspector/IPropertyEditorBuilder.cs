namespace Bellero.Core.PropertyInspector
{
    /// <summary>Builds the editors of the property inspector.</summary>
    public interface IPropertyEditorBuilder
    {
    }

    /// <summary>Creates the editor items of the property inspector.</summary>
    public interface IPropertyEditorItemFactory
    {
    }
}
