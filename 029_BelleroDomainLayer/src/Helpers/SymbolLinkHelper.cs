using System.Collections.Specialized;
using System.Configuration;
using System.Linq;

using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    /// Class to generate correct symbol names.
    /// </summary>
    public static class SymbolLinkHelper
    {
        /// <summary>
        /// This method returns the full equipment name.
        /// For PacDrive, internalname + devicetype is returned
        /// Because for PacDrive different symbol sets for different target types have to be used.
        /// </summary>
        /// <param name="equipment"></param>
        public static string GetEquipmentName(IEquipment equipment)
        {
            if (equipment == null)
                return string.Empty;
            if (equipment.InternalName.Equals("PacDriveEquipment"))
            {
                return equipment.InternalName + equipment.Properties["Equipment Settings;DeviceType"];
            }

            return equipment.InternalName;
        }

        /// <summary>
        /// This method returns the full equipment name used to get the symbolset from app settings section.
        /// For PacDrive, internalname + devicetype is returned
        /// Because for PacDrive different symbol sets for different target types have to be used.
        /// </summary>
        public static string GetEquipmentNameForConfig(IEquipment equipment)
        {
            string equipmentName = GetEquipmentName(equipment);
            string symbol = ConfigurationManager.AppSettings[equipmentName];

            if (symbol == null && ConfigurationManager.GetSection("SupportedSystemMode") is NameValueCollection systemMode)
            {
                string[] epmAcceptableValues = systemMode.GetValues(GetEquipmentName(equipment));
                symbol = epmAcceptableValues?.FirstOrDefault();
            }

            return symbol;
        }
    }
}
