using System;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;

namespace Bellero.Core.Device
{
    /// <summary>
    /// The device-address steps of the duplicate wizards: the address a copy of a variable takes after the variable's own,
    /// the bits between them, and the next addresses the wizard shows. The driver of the variable's equipment does the
    /// address arithmetic; an address it cannot work out is empty.
    /// </summary>
    public static class DeviceAddressHelper
    {
        /// <summary>
        /// The elementary type the addresses of a data type count in: the type itself, an array type's element type, or
        /// a structure's first member's (down to an elementary type); <see cref="VariableTypes.None"/> for a type the store
        /// does not hold.
        /// </summary>
        public static async Task<VariableTypes> GetFirstPrimitiveElementTypeAsync(IVariableService service, string dataType)
        {
            if (VariableType.IsPrimitiveType(dataType))
            {
                return (VariableTypes)Enum.Parse(typeof(VariableTypes), dataType);
            }

            var type = await service.GetByFilterAsync<VariableType>(t => t.Name == dataType && t.ParentId == null).FirstOrDefaultAsync().ConfigureAwait(true);
            if (type == null)
            {
                return VariableTypes.None;
            }

            if (type.IsUdtArray)
            {
                return await GetFirstPrimitiveElementTypeAsync(service, type.ElementTypeName).ConfigureAwait(true);
            }

            var typeId = type.UniqueId;
            var members = await service.GetByFilterAsync<VariableType>(t => t.ParentId == typeId).ToListAsync().ConfigureAwait(true);
            var first = members.OrderBy(m => m.Order).FirstOrDefault();
            return first == null ? VariableTypes.None : await GetFirstPrimitiveElementTypeAsync(service, first.DataType).ConfigureAwait(true);
        }

        /// <summary>
        /// The address that follows a value of the type (and size) at <paramref name="address"/>: the second of two such
        /// values in a row; empty when the driver gives none.
        /// </summary>
        public static string GetDefaultBaseAddress(int size, string address, VariableTypes variableType, Equipment equipment, IDriverManagerInterface driverManagerInterface, Driver driver)
        {
            if (equipment == null || variableType == VariableTypes.None)
            {
                return string.Empty;
            }

            var types = new[] { variableType, variableType };
            var sizes = new[] { (uint)size, (uint)size };
            var defaultAddressSeries = driverManagerInterface.GetAllMemberAddress(equipment, address, variableType, types, sizes, driver);
            return defaultAddressSeries?.LastOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// The bits between the start and the next address, times the number of copies; false (and -1) when either address
        /// is empty or the driver cannot tell.
        /// </summary>
        public static bool CalculateAddressOffset(DeviceAddressOffsetParameters parameters, out int bitOffset)
        {
            bitOffset = -1;
            if (parameters.Equipment == null || string.IsNullOrEmpty(parameters.StartAddress) || string.IsNullOrEmpty(parameters.NextAddress) ||
                parameters.VariableType == VariableTypes.None)
            {
                return false;
            }

            if (parameters.DriverManagerInterface.CalculateAddressOffset(parameters.Equipment, parameters.StartAddress, parameters.NextAddress, ref bitOffset,
                    parameters.VariableType, parameters.Driver))
            {
                bitOffset *= (int)parameters.DuplicateCount;
                return true;
            }

            bitOffset = -1;
            return false;
        }

        /// <summary>
        /// The next three addresses the copies take, one step apart ("D102, D104, D106"), as far as the driver gives them;
        /// the address itself three times when the address is not stepped; empty when the driver gives none.
        /// </summary>
        public static string GetNextDeviceAddress(IDriverManagerInterface driverManagerInterface, Equipment equipment, string address, VariableTypes variableType,
            int bitOffset, Driver driver, bool isAddressIncrementEnabled)
        {
            string destAddress;
            string ioAddress;
            string multiRackAddress;
            if (isAddressIncrementEnabled)
            {
                destAddress = CalculateAddress(driverManagerInterface, equipment, address, bitOffset, variableType, driver);
                ioAddress = CalculateAddress(driverManagerInterface, equipment, address, bitOffset * 2, variableType, driver);
                multiRackAddress = CalculateAddress(driverManagerInterface, equipment, address, bitOffset * 3, variableType, driver);
            }
            else
            {
                destAddress = ioAddress = multiRackAddress = address;
            }

            if (string.IsNullOrEmpty(destAddress) && string.IsNullOrEmpty(ioAddress) && string.IsNullOrEmpty(multiRackAddress))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(ioAddress))
            {
                return destAddress;
            }

            if (string.IsNullOrEmpty(multiRackAddress))
            {
                return string.Join(", ", destAddress, ioAddress);
            }

            return string.Join(", ", destAddress, ioAddress, multiRackAddress);
        }

        /// <summary>
        /// The bits one value of the type takes at the address (the step to the address after it); -1 when the address is
        /// empty or the driver cannot tell.
        /// </summary>
        public static int GetOffsetForLastVisibleChildren(string deviceAddress, VariableTypes variableType, Equipment equipment, IDriverManagerInterface driverManagerInterface, Driver driver)
        {
            if (string.IsNullOrEmpty(deviceAddress))
            {
                return -1;
            }

            var defaultAddress = GetDefaultBaseAddress(0, deviceAddress, variableType, equipment, driverManagerInterface, driver);
            if (string.IsNullOrEmpty(defaultAddress))
            {
                return -1;
            }

            CalculateAddressOffset(DeviceAddressOffsetParameters.CreateInstance(equipment, deviceAddress, defaultAddress, 1, variableType, driverManagerInterface, driver), out var offset);
            return offset;
        }

        private static string CalculateAddress(IDriverManagerInterface driverManagerInterface, Equipment equipment, string address, int bitOffset, VariableTypes variableType, Driver driver)
        {
            if (bitOffset < 0 || equipment == null || string.IsNullOrEmpty(address) || variableType == VariableTypes.None)
            {
                return string.Empty;
            }

            return driverManagerInterface.CalculateAddress(equipment, address, (uint)bitOffset, variableType, driver) ?? string.Empty;
        }
    }
}
