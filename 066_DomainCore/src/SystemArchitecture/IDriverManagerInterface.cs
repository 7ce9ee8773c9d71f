using Domain.Core.VariableManagement;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>
    /// The communication drivers of the system architecture (a domain service the UI container forwards to).
    /// </summary>
    public interface IDriverManagerInterface
    {
        /// <summary>The address <paramref name="bitOffset"/> bits after <paramref name="startAddress"/> on the equipment; empty when it has none.</summary>
        string CalculateAddress(Equipment equipment, string startAddress, uint bitOffset, VariableTypes type, Driver driver);

        /// <summary>The bits between two addresses of the equipment in <paramref name="bitOffset"/>; false when the driver cannot tell.</summary>
        bool CalculateAddressOffset(Equipment equipment, string startAddress, string nextAddress, ref int bitOffset, VariableTypes type, Driver driver);

        /// <summary>The addresses of the members (their types and sizes) that follow one another from <paramref name="baseAddress"/>.</summary>
        string[] GetAllMemberAddress(Equipment equipment, string baseAddress, VariableTypes baseType, VariableTypes[] types, uint[] sizes, Driver driver);
    }
}
