namespace Bellero.Infrastructure
{
    /// <summary>
    /// The type names of a property, as the property factory creates its values by them.
    /// </summary>
    public static class PropertyDataType
    {
        public const string Int = "Int";
        public const string String = "String";
        public const string Bool = "Bool";
        public const string Enum = "Enum";
        public const string Struct = "Struct";
    }
}
