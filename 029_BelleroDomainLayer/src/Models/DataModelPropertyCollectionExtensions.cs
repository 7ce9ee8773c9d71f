using Bellero.SharedInterfaces.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models
{
    internal static class DataModelPropertyCollectionExtensions
    {
        /// <summary>
        /// Raises a defaul updated for a default property and value
        /// </summary>
        /// <param name="property"></param>
        /// <param name="newProperty"></param>
        public static void RaiseDefaultUpdated(this IProperty property, IProperty newProperty)
        {
            // If the property supports it we send the new version of the property on
            if (property is IPropertyExt propX) propX.RaiseDefaultUpdateEvent(newProperty);
        }

        /// <summary>
        /// Set the value of the property based on the passed value
        /// </summary>
        /// <param name="value">Self updating granular property object, a value IPropertyValue object or raw data object</param>
        /// <param name="property">The property to set</param>
        public static void SetData(this IProperty property, object value)
        {
            // A null property is ignored and nothing is written.
            if (property == null) return;

            if (value == null)
            {
                property.Value = null;
                return;
            }
            // A full value object replaces the current one instead of being copied into it.
            if (value is IPropertyValue propertyValue)
            {
                property.Value = propertyValue;
                return;
            }

            // Raw data is stored inside the existing container, so the container instance keeps
            // its identity.
            if (property.Value is IValueContainer propVal)
            {
                propVal.Data = value;
                return;
            }

            // When there is no container, raw data that is not an IPropertyValue ends up as a null
            // value.
            property.Value = value as IPropertyValue;
        }

        /// <summary>
        /// Gets the data from the IPropertyValue
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public static object ToData(this IProperty property)
        {
            // Unwraps the container to its raw data; any other value, or null, is returned
            // unchanged.
            return !(property?.Value is IValueContainer prop) ? property?.Value : prop.Data;
        }

        /// <summary>
        /// Check if the property is same, no value then check for property value null as well
        /// </summary>
        /// <param name="property">The property</param>
        /// <param name="value">the check value</param>
        /// <returns>Bool: if the passed in value is the same</returns>
        internal static bool IsSame(this IProperty property, object value)
        {
            if (property == null) return false;
            // A value object is compared with the whole value, and raw data with the container's
            // data, so both forms that SetData accepts can be compared.
            if (value is IPropertyValue)
            {
                return object.Equals(property.Value, value);
            }
            return (property.Value is IValueContainer container) ? object.Equals(container.Data, value) : object.Equals(property.Value, value);
        }

        /// <summary>
        /// Map to default
        /// </summary>
        /// <param name="properties">The property list</param>
        internal static void ToDefault(this IList<IProperty> properties)
        {
            foreach (var item in properties)
            {
                item.IsDefault = true;
            }
        }
    }
}
