namespace Bellero.Infrastructure.Interfaces.Variables
{
    /// <summary>
    /// The page of the duplicate wizard that lists the device addresses of the duplicated variables; the wizard
    /// resolves it from the container.
    /// </summary>
    public interface IDuplicateDeviceAddressView
    {
    }
}
