namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of an item in the system architecture universe.
    /// </summary>
    public enum SystemArchitectureItemType
    {
        None,
        Root,
        Universe,
        Topology,
        Directory,
        Target,
        Controller,
        Unit,
        Device,
        Devices,
        AllDevices,
        Driver,
        Drivers,
        Equipment,
        WiredNetwork,
        Both,
    }
}
