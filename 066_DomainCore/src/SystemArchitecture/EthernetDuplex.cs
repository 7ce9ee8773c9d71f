namespace Domain.Core.SystemArchitecture
{
    /// <summary>The duplex setting of a panel's Ethernet port when it does not negotiate it.</summary>
    public enum EthernetDuplex
    {
        Half,
        Full,
    }
}
