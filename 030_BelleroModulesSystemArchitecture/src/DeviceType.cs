namespace Bellero.Modules.SystemArchitecture
{
    /// <summary>
    /// Kind of object drawn on the system architecture canvas.
    /// </summary>
    public enum DeviceType
    {
        Target,
        Driver,
        OpcClient,
        Accessory,
        Connection,
        ConnectionPort,
        Text
    }
}
