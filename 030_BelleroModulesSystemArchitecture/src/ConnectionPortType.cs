namespace Bellero.Modules.SystemArchitecture
{
    /// <summary>
    /// Port through which a device on the system architecture canvas is connected.
    /// </summary>
    public enum ConnectionPortType
    {
        None,
        Undefined,
        COM1,
        COM2,
        Ethernet,
        LAN,
        USB,
        Opc,
        Additional,
        AdditionalPort
    }
}
