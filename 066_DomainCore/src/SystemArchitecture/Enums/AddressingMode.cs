namespace Domain.Core.SystemArchitecture.Enums
{
    /// <summary>
    /// The lowest address offset of an equipment's frames, as its "Addressing.AddressBase" gives it (0 or 1).
    /// </summary>
    public enum AddressingMode
    {
        Mmi
    }
}
