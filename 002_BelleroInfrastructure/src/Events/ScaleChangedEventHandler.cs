namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Handles the zoom bar's ScaleChanged.
    /// </summary>
    public delegate void ScaleChangedEventHandler(object sender, ScaleChangedEventArgs e);
}
