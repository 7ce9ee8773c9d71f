namespace Bellero.DomainLayer.Interface.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.ScriptServices.Services;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// The saved source value of a binding names its object or property under "Name", a nested
    /// property under "Property" (which names the next level the same way) and an id under
    /// "Expression".
    /// </summary>
    public static partial class BindingHelper
    {
        public static string NameFrom(IDictionary<string, object> data)
        {
            return data != null && data.TryGetValue("Name", out var name) && name != null ? name.ToString() : string.Empty;
        }

        public static object PropertyDataFrom(IDictionary<string, object> data)
        {
            return data != null && data.TryGetValue("Property", out var property) ? property : null;
        }

        /// <summary>
        /// The property named by the data, followed down through each nested "Property" level.
        /// </summary>
        public static IProperty Find(IEnumerable<IProperty> properties, IDictionary<string, object> data)
        {
            var name = NameFrom(data);
            var result = properties?.FirstOrDefault(p => p.Name == name);
            return result != null && PropertyDataFrom(data) is IDictionary<string, object> child ? Find(result.Children, child) : result;
        }

        /// <summary>
        /// The property the source value points at on the source object; without an object or
        /// property data the earlier property is kept.
        /// </summary>
        public static IProperty GetSourceProperty(IReadOnlyDictionary<string, object> sourceValue, IPropertyObject sourceObject, IProperty sourceProperty)
        {
            var propertyData = sourceValue == null ? null : PropertyDataFrom(sourceValue.ToDictionary()) as IDictionary<string, object>;
            return sourceObject != null && propertyData != null ? Find(sourceObject.Properties, propertyData) : sourceProperty;
        }

        /// <summary>
        /// The id under "Expression", or -1 when it holds no number and the source is found by
        /// the name under "Name".
        /// </summary>
        public static int GetSourceValueIdAndName(IReadOnlyDictionary<string, object> sourceValue, out string name)
        {
            name = sourceValue != null && sourceValue.TryGetValue("Name", out var value) && value != null ? value.ToString() : null;
            return sourceValue != null && sourceValue.TryGetValue("Expression", out var id)
                && int.TryParse(Convert.ToString(id, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result)
                ? result
                : -1;
        }

        /// <summary>
        /// Whether the control's script lets this property take any source type, as it answers
        /// the other per-property rules ("IsBlockTrend", "IsTextBoxTextProperty").
        /// </summary>
        public static bool IsIgnoredMismatchError(IBindableProperty property)
        {
            return ScriptAccessService.Instance.OnValidateControlProperty("IsIgnoredMismatchError", property?.GetPropertyObject?.Invoke()?.Type, property?.Name);
        }

        /// <summary>
        /// An array or structure parent cannot be bound as one value; a block trend property
        /// (isType) takes a whole array.
        /// </summary>
        public static bool ContainsErrorsOnParentSelection(IVariable variable, bool isType)
        {
            return (variable.IsArray || variable.IsUdtArray || variable.IsUdtStructure) && !(isType && variable.IsArray);
        }
    }
}
