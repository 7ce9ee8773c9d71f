/*
 * String names for the basic value kinds a script value can have, kept as constants so type checks
 * can compare against one shared spelling.
 */
namespace Bellero.ScriptServices.Constants
{
    public static class ScriptType
    {
        public const string Boolean = "boolean";
        public const string Function = "function";
        public const string Nil = "nil";
        public const string Number = "number";
        public const string String = "string";
        public const string Table = "table";
        public const string UserData = "userdata";
    }
}
