
namespace Bellero.Core.PropertyInspector
{
    /// <summary>Builds the editors of the property inspector (no compiled caller asks more of it yet).</summary>
    public class PropertyEditorBuilder : IPropertyEditorBuilder
    {
    }
}
