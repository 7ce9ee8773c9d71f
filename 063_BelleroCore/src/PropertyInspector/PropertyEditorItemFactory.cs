
namespace Bellero.Core.PropertyInspector
{
    /// <summary>Creates the editor items of the property inspector (no compiled caller asks more of it yet).</summary>
    public class PropertyEditorItemFactory : IPropertyEditorItemFactory
    {
    }
}
