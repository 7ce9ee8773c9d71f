namespace Bellero.Core.PropertyInspector
{
    /// <summary>The context of a number's editor that knows the lowest value among the edited objects.</summary>
    public interface INumericValuePropertyEditorItemContext
    {
        object MinValue { get; }
    }
}
