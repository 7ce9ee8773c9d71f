using System;
using System.Linq;

namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// The full names of objects, as bindings name them: the names of the folders (or parent objects) down to the object, joined by
    /// dots ("Folder.Variable"); a property of an object adds its full name after the object's ("Folder.Variable.Value").
    /// </summary>
    public static class PropertyObjectExtensions
    {
        public const char ObjectNameSeparator = '.';

        /// <summary>The full name of the object <paramref name="name"/> in <paramref name="parentFullName"/> (its own name when the parent has none).</summary>
        public static string AppendObjectName(string parentFullName, string name) =>
            string.IsNullOrEmpty(parentFullName) ? name : parentFullName + ObjectNameSeparator + name;

        /// <summary>The full name of a path of object names, the empty ones left out.</summary>
        public static string CombineObjectNames(params string[] names) =>
            string.Join(ObjectNameSeparator.ToString(), (names ?? throw new ArgumentNullException(nameof(names))).Where(n => !string.IsNullOrEmpty(n)));

        /// <summary>The full name of the property <paramref name="propertyFullName"/> of the object <paramref name="objectFullName"/>.</summary>
        public static string CombineNames(string objectFullName, string propertyFullName) =>
            AppendObjectName(objectFullName, propertyFullName);
    }
}
