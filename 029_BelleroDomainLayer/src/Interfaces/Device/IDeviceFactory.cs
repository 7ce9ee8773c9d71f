/*
 * Builds driver and equipment models from plain ids and names, from a database connection and
 * table name, or from dictionaries of column data. It also derives device address properties,
 * driver and equipment limits, and checksum properties for those models. Every equipment creation
 * overload takes the owning IDriver.
 */
using System.Collections.Generic;
using System.Data;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IDeviceFactory
    {
        IDriver CreateDriver(int id, string driverName, string equipmentName, string manufacturerName, string portName);
        IDriver CreateDriver(IDbConnection dbConnection, string driverConfigTableName);
        IDriver CreateDriverModelFromData(IDictionary<string, object> data, bool isEmptyRowRequired = true);
        IEquipment CreateEquipment(int id, IDriver driver);
        IEquipment CreateEquipment(IDbConnection dbConnection, string equipmentTableName, IDriver driver);
        IEquipment CreateEquipmentFromData(IDictionary<string, object> data, IDriver driver, IList<IDictionary<string, object>> equipmentsData);
        /// <summary>
        /// The address property depends on the driver, the equipment and the data type. Condition
        /// properties come back through the out dictionary.
        /// </summary>
        IProperty GetDeviceAddress(IDriver driver, IEquipment equipment, VariableTypes dataType, out IDictionary<string, string> condtionProperties);
        
        /// <summary>
        /// Both limits are returned through out parameters instead of a return value.
        /// </summary>
        void GetDriverEquipmentMaxLimits(IDriver driver, out int maxDrivers, out int maxEquipments);

        string[] GetPropertyListFromIProperty(IPropertyValue property);

        void UpdateChecksumProperties(IEquipment equipment, IDictionary<string, string> checksumDictionary);
    }
}
