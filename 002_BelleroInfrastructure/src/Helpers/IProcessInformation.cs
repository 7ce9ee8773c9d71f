namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// The running application a copy or a drag came from: its process, name and version, so a
    /// drop can tell its own process from another instance.
    /// </summary>
    public interface IProcessInformation
    {
        int ApplicationID { get; set; }

        string ApplicationName { get; set; }

        string ProjectVersion { get; set; }
    }
}
