using Bellero.DomainLayer.Interface;
using Bellero.Utilities;
using JaldeMex.SymbolSharing;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// This class returns the Enums for the type name received.
    /// </summary>
    internal static class SymbolTypeManager
    {
        /// <summary>
        /// The symbol type conversions
        /// </summary>
        private static readonly symbolTypeConversion[] symbolTypeConversions =
                           {           // SymbolDataType Enum    Our Application Enum
                        new symbolTypeConversion(DataTypeKind.BOOL,     VariableTypes.BOOL),
                        new symbolTypeConversion(DataTypeKind.BYTE,     VariableTypes.USINT),
                        new symbolTypeConversion(DataTypeKind.SINT,     VariableTypes.SINT),
                        new symbolTypeConversion(DataTypeKind.INT,      VariableTypes.INT),
                        new symbolTypeConversion(DataTypeKind.DINT,     VariableTypes.DINT),
                        new symbolTypeConversion(DataTypeKind.LINT,     VariableTypes.LINT),
                        new symbolTypeConversion(DataTypeKind.USINT,    VariableTypes.USINT),
                        new symbolTypeConversion(DataTypeKind.UINT,     VariableTypes.UINT),
                        new symbolTypeConversion(DataTypeKind.UDINT,    VariableTypes.UDINT),
                        new symbolTypeConversion(DataTypeKind.ULINT,    VariableTypes.ULINT),
                        new symbolTypeConversion(DataTypeKind.REAL,     VariableTypes.REAL),
                        new symbolTypeConversion(DataTypeKind.DOUBLE,   VariableTypes.LREAL),
                        new symbolTypeConversion(DataTypeKind.LREAL,    VariableTypes.LREAL),
                        new symbolTypeConversion(DataTypeKind.STRING,   VariableTypes.STRING),
                        new symbolTypeConversion(DataTypeKind.WSTRING,  VariableTypes.WSTRING),
                        new symbolTypeConversion(DataTypeKind.EBOOL,    VariableTypes.BOOL),
                        new symbolTypeConversion(DataTypeKind.DATE,     VariableTypes.DATE),
                        new symbolTypeConversion(DataTypeKind.DT, VariableTypes.DATE_AND_TIME),
                        new symbolTypeConversion(DataTypeKind.TIME,     VariableTypes.TIME),
                        new symbolTypeConversion(DataTypeKind.TOD, VariableTypes.TIME_OF_DAY),
                    };

        /// <summary>
        /// The symbol type conversion dictionary
        /// </summary>
        private static Dictionary<DataTypeKind, VariableTypes> symbolTypeConversionDictionary;

        /// <summary>
        /// The symbolTypeConversion structure.
        /// </summary>
        [CoverageExcludeAttribute]
        private struct symbolTypeConversion
        {
            /// <summary>
            /// The symbol data type.
            /// </summary>
            internal DataTypeKind dataTypeKind;

            /// <summary>
            /// The type name.
            /// </summary>
            internal VariableTypes typeName;

            /// <summary>
            /// Initializes a new instance of the <see cref="symbolTypeConversion" /> struct.
            /// </summary>
            /// <param name="Type">The data type kind.</param>
            /// <param name="Name">The type.</param>
            internal symbolTypeConversion(DataTypeKind Type, VariableTypes Name)
            {
                this.dataTypeKind = Type;
                this.typeName = Name;
            }
        }

        /// <summary>
        /// Initializes static members of the <see cref="SymbolTypeManager" /> class.
        /// </summary>
        static SymbolTypeManager()
        {
            symbolTypeConversionDictionary = new Dictionary<DataTypeKind, VariableTypes>();
            symbolTypeConversionDictionary.Clear();
            for (int index = 0; index < symbolTypeConversions.Length; index++)
            {
                symbolTypeConversionDictionary.Add(symbolTypeConversions[index].dataTypeKind, symbolTypeConversions[index].typeName);
            }
        }

        /// <summary>
        /// Get complex symbol type from Kind and Name.
        /// </summary>
        /// <param name="dataTypeKind">The data type kind.</param>
        /// <param name="dataTypeName">Name of the data type.</param>
        /// <returns> Returns the symbol datatype </returns>
        internal static string GetTypeFromSymbolComplexDataTypeKind(ComplexDataTypeKind dataTypeKind, string dataTypeName)
        {
            // Only built-in complex types are recognised; the short names DT and TOD map to their
            // long forms, and any other input gives an empty string.
            if (dataTypeKind == ComplexDataTypeKind.SystemNamedBasicType)
            {
                if (string.Compare(dataTypeName, "DATE", System.StringComparison.Ordinal) == 0)
                {
                    return "DATE";
                }

                if (string.Compare(dataTypeName, "DATE_AND_TIME", System.StringComparison.Ordinal) == 0)
                {
                    return "DATE_AND_TIME";
                }

                if (string.Compare(dataTypeName, "DT", System.StringComparison.Ordinal) == 0)
                {
                    return "DATE_AND_TIME";
                }

                if (string.Compare(dataTypeName, "TIME", System.StringComparison.Ordinal) == 0)
                {
                    return "TIME";
                }

                if (string.Compare(dataTypeName, "TIME_OF_DAY", System.StringComparison.Ordinal) == 0)
                {
                    return "TIME_OF_DAY";
                }

                if (string.Compare(dataTypeName, "TOD", System.StringComparison.Ordinal) == 0)
                {
                    return "TIME_OF_DAY";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Get symbol type from Kind and Name.
        /// </summary>
        /// <param name="dataTypeKind">The data type kind.</param>
        /// <param name="dataTypeName">Name of the data type.</param>
        /// <returns> Returns the symbol datatype </returns>
        internal static VariableTypes GetTypeFromSymbolDataTypeKind(DataTypeKind dataTypeKind, string dataTypeName)
        {
            // Arrays are always reported as NONE, whatever their element type.
            if (dataTypeKind == DataTypeKind.Array)
            {
                return VariableTypes.NONE;
            }

            // For date and time kinds, the type name decides the result, so a DT kind named "DATE"
            // gives DATE.
            if (dataTypeKind == DataTypeKind.DT ||
                dataTypeKind == DataTypeKind.DATE ||
                dataTypeKind == DataTypeKind.DT ||
                dataTypeKind == DataTypeKind.TIME ||
                dataTypeKind == DataTypeKind.TOD ||
                dataTypeKind == DataTypeKind.TOD)
            {
                VariableTypes retType = GetDateTimeType(dataTypeName);
                if (retType != VariableTypes.NONE)
                {
                    return retType;
                }
            }

            // For unsigned kinds the name can also select bit-string types, e.g. UINT named "WORD"
            // gives WORD.
            if (dataTypeKind == DataTypeKind.USINT ||
                dataTypeKind == DataTypeKind.UINT ||
                dataTypeKind == DataTypeKind.UDINT ||
                dataTypeKind == DataTypeKind.ULINT)
            {
                VariableTypes retType = GetIntType(dataTypeName);
                if (retType != VariableTypes.NONE)
                {
                    return retType;
                }
            }

            // Kinds missing from the table come back as NONE, since TryGetValue leaves the
            // default value on a miss.
            VariableTypes symbolVariableType = VariableTypes.NONE;
            symbolTypeConversionDictionary.TryGetValue(dataTypeKind, out symbolVariableType);

            return symbolVariableType;
        }

        /// <summary>
        /// Get symbol date type from the Name.
        /// </summary>
        /// <param name="dataTypeName">Name of the data type.</param>
        /// <returns> Returns date symbol datatype </returns>
        private static VariableTypes GetDateTimeType(string dataTypeName)
        {
            // Name comparisons are ordinal and case-sensitive, so "date" is not recognised.
            if (string.Compare(dataTypeName, "DATE", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.DATE;
            }

            if (string.Compare(dataTypeName, "DATE_AND_TIME", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.DATE_AND_TIME;
            }

            if (string.Compare(dataTypeName, "DT", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.DATE_AND_TIME;
            }

            if (string.Compare(dataTypeName, "TIME", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.TIME;
            }

            if (string.Compare(dataTypeName, "TIME_OF_DAY", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.TIME_OF_DAY;
            }

            if (string.Compare(dataTypeName, "TOD", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.TIME_OF_DAY;
            }

            return VariableTypes.NONE;
        }

        /// <summary>
        /// Get symbol integer type from the Name.
        /// </summary>
        /// <param name="dataTypeName">Name of the data type.</param>
        /// <returns> Returns int symbol datatype </returns>
        private static VariableTypes GetIntType(string dataTypeName)
        {
            if (string.Compare(dataTypeName, "USINT", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.USINT;
            }

            if (string.Compare(dataTypeName, "BYTE", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.BYTE;
            }

            if (string.Compare(dataTypeName, "UINT", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.UINT;
            }

            if (string.Compare(dataTypeName, "WORD", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.WORD;
            }

            if (string.Compare(dataTypeName, "UDINT", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.UDINT;
            }

            if (string.Compare(dataTypeName, "DWORD", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.DWORD;
            }

            if (string.Compare(dataTypeName, "ULINT", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.ULINT;
            }

            if (string.Compare(dataTypeName, "LWORD", System.StringComparison.Ordinal) == 0)
            {
                return VariableTypes.LWORD;
            }

            return VariableTypes.NONE;
        }
    }
}
