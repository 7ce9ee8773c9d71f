namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// Whether a resizable dialog can be resized. Its view model hands the text form to the window,
    /// so the names are the ones WPF's window reads.
    /// </summary>
    public enum ResizeMode
    {
        NoResize,
        CanMinimize,
        CanResize,
        CanResizeWithGrip
    }
}
