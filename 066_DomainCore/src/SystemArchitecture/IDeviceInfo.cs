namespace Domain.Core.SystemArchitecture
{
    /// <summary>
    /// The panel a project is downloaded to (a domain service the UI container forwards to).
    /// </summary>
    public interface IDeviceInfo
    {

    }
}
