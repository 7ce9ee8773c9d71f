using System;

namespace Domain.Core.Common
{
    /// <summary>
    /// Names a kind of object: its object type and its sub-type (a graphic's class, a script block's name). Settings
    /// kept per kind of object (favourites, the property inspector's view state) are keyed by it.
    /// </summary>
    public sealed class TypeKey : IEquatable<TypeKey>
    {
        private TypeKey(ObjectType objectType, string subTypeName)
        {
            ObjectType = objectType;
            SubTypeName = subTypeName ?? string.Empty;
        }

        public ObjectType ObjectType { get; }

        /// <summary>The sub-type; empty for a kind of object without one.</summary>
        public string SubTypeName { get; }

        public static TypeKey Create(ObjectType objectType, string subTypeName) => new TypeKey(objectType, subTypeName);

        /// <summary>The kind as one text: "Type" or "Type.SubType".</summary>
        public string ToTypeString() => SubTypeName.Length == 0 ? ObjectType.ToString() : ObjectType + "." + SubTypeName;

        public bool Equals(TypeKey other) =>
            other != null && ObjectType == other.ObjectType && string.Equals(SubTypeName, other.SubTypeName, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as TypeKey);

        public override int GetHashCode() => ((int)ObjectType * 397) ^ StringComparer.Ordinal.GetHashCode(SubTypeName);

        public override string ToString() => ToTypeString();
    }
}
