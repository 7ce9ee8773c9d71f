/*
 * String keys for variable properties, gathered in one static class so callers share the same
 * spellings.
 */
using System;

namespace Bellero.DomainLayer.Interface
{
    public static class VariablePropertyNames
    {
        /// <summary>
        /// Holds the same value as DeviceAddress, so both constants match one key.
        /// </summary>
        public const string Address                 = "DeviceAddress";
        public const string BaseAddress             = "BaseAddress";
        public const string DataSharing             = "DataSharing";
        /// <summary>
        /// The key text is DataType, not the constant's name.
        /// </summary>
        public const string DataTypeName            = "DataType";
        public const string DeviceAddress           = "DeviceAddress";
        public const string EnableVariableLength    = "EnableVariableLength";
        public const string InitialValue            = "InitialValue";
        /// <summary>
        /// The input range bounds use the short keys Max and Min.
        /// </summary>
        public const string InputMax                = "Max";
        public const string InputMin                = "Min";
        /// <summary>
        /// This key contains a space, so it must match exactly.
        /// </summary>
        public const string InputRange              = "Input Range";
        public const string Internal                = "Internal";
        public const string NumberOfBytes           = "NumberOfBytes";
        public const string NumberOfWords           = "NumberOfWords";
        public const string RetentiveEnabled        = "Retentive";
        public const string Size                    = "Size";
        public const string Source                  = "Source";
        public const string StringEncode            = "StringEncode";
        public const string Value                   = "Value";
        public const string VariableLength          = "VariableLength";
        /// <summary>
        /// Static fields rather than constants: they are read at run time, can be assigned, and
        /// can't be used as switch case labels.
        /// </summary>
        public static string Comments = "Comments";
        public static string Quality = "Quality";
    }
}
