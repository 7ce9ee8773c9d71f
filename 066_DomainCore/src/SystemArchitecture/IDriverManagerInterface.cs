namespace Domain.Core.SystemArchitecture
{
    /// <summary>
    /// The communication drivers of the system architecture (a domain service the UI container forwards to).
    /// </summary>
    public interface IDriverManagerInterface
    {

    }
}
