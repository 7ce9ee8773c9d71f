/*
 * Holds string constants for equipment property names and a default network address.
 */
namespace Bellero.DomainLayer.Helpers
{
    public static class EquipmentProperties
    {
        public const string AddressBase = "AddressBase";
        /// <summary>
        /// Joins two names with a semicolon: the first part equals AddressingModeStruct and the
        /// second equals IecAddress, so splitting on ';' yields both.
        /// </summary>
        public const string AddressingMode = "Addressing Mode;IecAddress";
        public const string AddressingModeStruct = "Addressing Mode";
        public const string CommunicationOptimization = "Communication Optimization";
        public const string CustomSetting = "CustomSetting";
        public const string DefaultIPAddress = "127.0.0.1";
        public const string Frames = "Frames";
        public const string FramesEnum = "FramesEnum";
        public const string Name = "Name";
        public const string Properties = "Properties";
        public const string ProtocolConfiguration = "Protocol Configuration";
        public const string ReadBoundary = "ReadBoundary";
        public const string ReadFunctionCode = "ReadFunctionCode";
        public const string StartAddress = "StartAddress";
        public const string Value = "Value";
        public const string WriteBoundary = "WriteBoundary";
        public const string WriteFunctionCode = "WriteFunctionCode";
        /// <summary>
        /// The text is spelled IpAddress, not IPAddress like the constant name.
        /// </summary>
        public const string IPAddress = "IpAddress";
        public const string IecAddress = "IecAddress";

    }
}
