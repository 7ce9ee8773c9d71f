using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;

namespace Bellero.Core.Device
{
    /// <summary>
    /// What the step between two device addresses is worked out from: the equipment and its driver, the two addresses, the
    /// number of copies the step is taken for and the data type whose size the addresses count in.
    /// </summary>
    public class DeviceAddressOffsetParameters
    {
        private DeviceAddressOffsetParameters()
        {
        }

        public Equipment Equipment { get; private set; }

        public string StartAddress { get; private set; }

        public string NextAddress { get; private set; }

        public uint DuplicateCount { get; private set; }

        public VariableTypes VariableType { get; private set; }

        public IDriverManagerInterface DriverManagerInterface { get; private set; }

        public Driver Driver { get; private set; }

        public static DeviceAddressOffsetParameters CreateInstance(Equipment equipment, string startAddress, string nextAddress, uint duplicateCount,
            VariableTypes variableType, IDriverManagerInterface driverManagerInterface, Driver driver)
        {
            return new DeviceAddressOffsetParameters
            {
                Equipment = equipment,
                StartAddress = startAddress,
                NextAddress = nextAddress,
                DuplicateCount = duplicateCount,
                VariableType = variableType,
                DriverManagerInterface = driverManagerInterface,
                Driver = driver
            };
        }
    }
}
