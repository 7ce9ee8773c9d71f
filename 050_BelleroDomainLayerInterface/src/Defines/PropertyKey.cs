/*
 * Shared key strings for property dictionaries, so readers and writers spell each key alike; every
 * value equals its constant's name, e.g. Type is "Type".
 */
namespace Bellero.DomainLayer.Interface.Defines
{
    public static class PropertyKey
    {
        public const string Default = "Default";
        public const string List = "List";
        public const string Name = "Name";
        public const string Sort = "Sort";
        public const string String = "String";
        public const string StructList = "StructList";
        public const string SubType = "SubType";
        public const string Type = "Type";
        public const string Value = "Value";
    }
}
