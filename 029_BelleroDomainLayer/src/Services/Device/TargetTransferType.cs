namespace Bellero.DomainLayer.Services.Device
{
    /// <summary>
    /// The ways a project is transferred to the panel, as the target's "Transfer.Type" property stores them
    /// (0 is Ethernet, as the system-architecture editors read it).
    /// </summary>
    internal enum TargetTransferType
    {
        Ethernet = 0
    }
}
