using System;
using System.Collections.Generic;

namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// The full name of a property is the path of property names from the object down to it, joined by dots
    /// ("Items.2.Color"); an element of a list property is named by its index.
    /// </summary>
    public static class PropertyExtensions
    {
        public const char PropertyNameSeparator = '.';

        /// <summary>The property names of a full name, from the object down.</summary>
        public static string[] SplitPropertyNames(this string propertyFullName) =>
            string.IsNullOrEmpty(propertyFullName) ? Array.Empty<string>() : propertyFullName.Split(PropertyNameSeparator);

        /// <summary>The full name of a path of property names.</summary>
        public static string JoinPropertyNames(params string[] propertyNames) =>
            string.Join(PropertyNameSeparator.ToString(), propertyNames ?? throw new ArgumentNullException(nameof(propertyNames)));

        /// <summary>The full name of a path of property names (as <see cref="JoinPropertyNames"/>).</summary>
        public static string CombinePropertyNames(params string[] propertyNames) => JoinPropertyNames(propertyNames);

        /// <summary>The property names of a full name, from the object down (as <see cref="SplitPropertyNames"/>).</summary>
        public static IEnumerable<string> EnumeratePropertyNames(this string propertyFullName) => SplitPropertyNames(propertyFullName);

        /// <summary>The full name of the member <paramref name="propertyName"/> of the property <paramref name="propertyFullName"/>.</summary>
        public static string AppendPropertyName(this string propertyFullName, string propertyName) =>
            string.IsNullOrEmpty(propertyFullName) ? propertyName : propertyFullName + PropertyNameSeparator + propertyName;

        /// <summary>The value of a property that holds one value; null for a property of members or a list.</summary>
        public static object GetValue(this IProperty property) => (property as ISingleValueProperty)?.GetValue();

        /// <summary>The full name of a path of property names (as <see cref="JoinPropertyNames(string[])"/>).</summary>
        public static string JoinPropertyNames(this IEnumerable<string> propertyNames) =>
            string.Join(PropertyNameSeparator.ToString(), propertyNames ?? throw new ArgumentNullException(nameof(propertyNames)));

        /// <summary>The full name of the element at <paramref name="index"/> of the list property <paramref name="propertyFullName"/>.</summary>
        public static string AppendPropertyName(this string propertyFullName, int index) =>
            propertyFullName.AppendPropertyName(index.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
