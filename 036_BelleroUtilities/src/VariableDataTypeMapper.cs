using System.Collections.Generic;

namespace Bellero.Utilities
{
    /// <summary>
    /// Maps a variable's data type name (the names of the domain's VariableTypes, plus STRUCTLIST and
    /// VARIABLE for user defined types) to the type code that the project database, the generated Lua
    /// tables and the driver manager carry, and an elementary type to its size in bits.
    /// </summary>
    public static class VariableDataTypeMapper
    {
        /// <summary>
        /// Type code of each data type name. Elementary types keep the numbers of their VariableTypes
        /// value, so a code read back from the database converts straight to that value.
        /// </summary>
        public static readonly Dictionary<string, uint> Mapper = new Dictionary<string, uint>
        {
            { "NONE", 0 },
            { "BOOL", 1 },
            { "SINT", 2 },
            { "USINT", 3 },
            { "BYTE", 4 },
            { "INT", 5 },
            { "UINT", 6 },
            { "WORD", 7 },
            { "DINT", 8 },
            { "UDINT", 9 },
            { "DWORD", 10 },
            { "LINT", 11 },
            { "ULINT", 12 },
            { "LWORD", 13 },
            { "REAL", 14 },
            { "LREAL", 15 },
            { "STRING", 16 },
            { "WSTRING", 17 },
            { "TIME", 18 },
            { "DATE", 19 },
            { "TIME_OF_DAY", 20 },
            { "DATE_AND_TIME", 21 },
            { "STRUCTLIST", 22 },
            { "VARIABLE", 23 },
        };

        /// <summary>
        /// Size in bits of each elementary type of fixed size; strings and user defined types have none.
        /// </summary>
        public static readonly Dictionary<string, int> BitLengthMapper = new Dictionary<string, int>
        {
            { "BOOL", 1 },
            { "SINT", 8 },
            { "USINT", 8 },
            { "BYTE", 8 },
            { "INT", 16 },
            { "UINT", 16 },
            { "WORD", 16 },
            { "DINT", 32 },
            { "UDINT", 32 },
            { "DWORD", 32 },
            { "LINT", 64 },
            { "ULINT", 64 },
            { "LWORD", 64 },
            { "REAL", 32 },
            { "LREAL", 64 },
            { "TIME", 32 },
            { "DATE", 32 },
            { "TIME_OF_DAY", 32 },
            { "DATE_AND_TIME", 64 },
        };
    }
}
