using Bellero.CommonControls.ColorControls;

namespace Bellero.Core.PropertyInspector
{
    /// <summary>An editor of a colour; a colour taken from the colour set shows the set's colour, so it is read again when the set changes.</summary>
    public class ColorValuePropertyEditorItem : SingleValuePropertyEditorItem
    {
        public ColorValuePropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }

        public ColorSelectorType SelectedColorSelectorType { get; set; }
    }

    /// <summary>An editor of a brush (its colours may come from the colour set).</summary>
    public class BrushPropertyEditorItem : SingleValuePropertyEditorItem
    {
        public BrushPropertyEditorItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }

    /// <summary>An editor of the colour stops of a gradient brush.</summary>
    public class GradientBrushColorStopsPropertyItem : SingleValuePropertyEditorItem
    {
        public GradientBrushColorStopsPropertyItem(PropertyEditorItemContext editorContext)
            : base(editorContext)
        {
        }
    }
}
