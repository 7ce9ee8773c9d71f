namespace Bellero.SharedInterfaces
{
    /// <summary>
    /// This is a list of supported Script types of which all types of scripts essentially
    /// map back to.
    /// </summary>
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
