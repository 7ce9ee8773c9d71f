namespace Bellero.SharedInterfaces
{
    /// <summary>
    /// Keys of the entries in a variable's data dictionary (the type entry of its property list, its name).
    /// </summary>
    public static class CollectionProperties
    {
        /// <summary>The key of the variable's type entry.</summary>
        public const string Type = "Type";

        /// <summary>The key of the variable's name.</summary>
        public const string Name = "Name";
    }
}
