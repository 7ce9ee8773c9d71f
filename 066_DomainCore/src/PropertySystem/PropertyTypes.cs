using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>The type names that property definitions write in <see cref="PropertyDefinition.PropertyType"/>: a primitive type, one of the property system's own kinds, else an enum's name.</summary>
    public static class PropertyTypes
    {
        private static readonly HashSet<string> OwnKinds = new HashSet<string>(StringComparer.Ordinal)
        {
            "Struct", "Brush", "Color", "ScriptBlock", "AttachedScriptBlock", "AttachedActionScriptBlock"
        };

        /// <summary>Whether <paramref name="typeName"/> is a primitive type or one of the property system's own kinds (not an enum's name).</summary>
        public static bool IsPredefinedType(string typeName) =>
            typeName != null && (OwnKinds.Contains(typeName) || (Enum.IsDefined(typeof(PrimitiveType), typeName) && typeName != nameof(PrimitiveType.Unknown)));

        /// <summary>Whether values of the type <paramref name="typeName"/> are numbers.</summary>
        public static bool IsNumeric(string typeName) =>
            typeName != null && Enum.IsDefined(typeof(PrimitiveType), typeName) && ((PrimitiveType)Enum.Parse(typeof(PrimitiveType), typeName)).IsNumeric();
    }
}
