/*
 * Holds public, static and writable string keys, one for each kind of item: variables, arrays,
 * user data types, structures, folders and symbol links.
 */
using Bellero.Infrastructure;

namespace Bellero.Modules.Variables.Constants
{
    public static class PackUri
    {
        public static string VariableIcon = "AllVariables";
        public static string Array = "Array";
        public static string UDT = "UserDataTypes";
        public static string Structure = "Structure";
        public static string GenericDirectoryIcon = "Folder";
        public static string SymbolLink = "SymbolLink";
    }
}
