namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// How a dialog sizes itself to its content. Dialog view models hand its text form
    /// (ContentWidthHeight) to the window, so the names are the ones WPF's window reads.
    /// </summary>
    public enum SizeToContent
    {
        Manual,
        Width,
        Height,
        WidthAndHeight
    }
}
