/*
 * Holds equipment-related constants and decides, by case-insensitive comparison against a fixed
 * list of internal names, whether an equipment's IP address is hidden.
 */
using System;
using System.Linq;

namespace Bellero.Modules.SystemArchitecture.Helpers
{
    internal static class EquipmentHelper
    {
        internal const string EmptyIpAddress = "0.0.0.0";
        internal const string InternalName = "InternalName";
        private static readonly string[] HiddenIpAddressEquipmentInternalNames = { "SchneiderModbusTCPviaUSBEquipment" };

        internal static bool ShouldHideEquipmentIpAddress(string internalName)
        {
            // A null name throws rather than returning false.
            if (internalName is null)
            {
                throw new ArgumentNullException(nameof(internalName));
            }

            return HiddenIpAddressEquipmentInternalNames.Any(x => x.Equals(internalName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
