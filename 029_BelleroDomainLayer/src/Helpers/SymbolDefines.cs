/*
 * Holds data type keywords as internal string constants for use inside this assembly.
 */
using Bellero.Utilities;

namespace Bellero.DomainLayer.Helpers
{
    [CoverageExclude]
    internal static class SymbolDefines
    {
        /// <summary>
        /// Constant names follow a .NET type and bit width while the values are the keywords; for
        /// example, DTInt16 holds "INT" and DTUInt8 holds "USINT".
        /// </summary>
        internal const string DTBool = "BOOL";
        internal const string DTByte = "BYTE";
        internal const string DTDate = "DATE";
        internal const string DTDateAndTime = "DATE_AND_TIME";
        /// <summary>
        /// Besides DATE_AND_TIME and TIME_OF_DAY, the list holds DT and TOD as separate values, so
        /// a check against one constant does not cover the other.
        /// </summary>
        internal const string DTDT = "DT";
        internal const string DTDWord = "DWORD";
        internal const string DTInt16 = "INT";
        internal const string DTInt32 = "DINT";
        internal const string DTInt64 = "LINT";
        internal const string DTInt8 = "SINT";
        internal const string DTLReal = "LREAL";
        internal const string DTLWord = "LWORD";
        internal const string DTReal = "REAL";
        internal const string DTString = "STRING";
        internal const string DTTime = "TIME";
        internal const string DTTimeOfDay = "TIME_OF_DAY";
        internal const string DTTOD = "TOD";
        internal const string DTUInt16 = "UINT";
        internal const string DTUInt32 = "UDINT";
        internal const string DTUInt64 = "ULINT";
        internal const string DTUInt8 = "USINT";
        internal const string DTWord = "WORD";
        internal const string DTWString = "WSTRING";
    }
}
