using Bellero.Core.PropertyInspector;

namespace Bellero.Modules.ScreenDesign.PropertyItems
{
    /// <summary>The editor of a property presented as a "Dimension": the value of the selected objects, as a single value.</summary>
    public class DimensionPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public DimensionPropertyEditorItem(PropertyEditorItemContext editorItemContext)
            : base(editorItemContext)
        {
        }
    }
}
