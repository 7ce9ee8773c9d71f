using Domain.Core.VariableManagement;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>
    /// Stand-in for the native driver library's address arithmetic (a device library, not rebuilt here, as 029's
    /// <c>CppAccessorFactory</c> stands in for it in the older layer): no driver is loaded, so it gives no address and
    /// cannot tell the bits between two addresses.
    /// </summary>
    internal sealed class DriverManagerInterface : IDriverManagerInterface
    {
        public string CalculateAddress(Equipment equipment, string startAddress, uint bitOffset, VariableTypes type, Driver driver) => string.Empty;

        public bool CalculateAddressOffset(Equipment equipment, string startAddress, string nextAddress, ref int bitOffset, VariableTypes type, Driver driver) => false;

        public string[] GetAllMemberAddress(Equipment equipment, string baseAddress, VariableTypes baseType, VariableTypes[] types, uint[] sizes, Driver driver) => new string[0];
    }
}
