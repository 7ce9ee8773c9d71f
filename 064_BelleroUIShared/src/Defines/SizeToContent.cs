namespace Bellero.UI.Shared.Defines
{
    /// <summary>
    /// How a dialog sizes itself to its content, named as WPF names it so the text form can be bound to a window.
    /// </summary>
    public enum SizeToContent
    {
        Manual,
        Width,
        Height,
        WidthAndHeight
    }
}
