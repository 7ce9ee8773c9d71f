namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Navigation operations for the web browser object.
    /// </summary>
    public enum WebBrowserOperationType
    {
        Forward,
        Back,
        Refresh,
        Home,
        /// <summary>Stops loading the current page.</summary>
        StopLoading
    }
}
