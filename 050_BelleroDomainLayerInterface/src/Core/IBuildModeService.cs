namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Tells whether the program runs as a debug build, which some services (e.g. the codecs) act on.
    /// </summary>
    public interface IBuildModeService
    {
        bool IsDebugMode();
    }
}
