namespace Bellero.DomainLayer.Interface.Helpers
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Named values attached to an object (a property, a property object) beside its own data,
    /// such as a group's "Rescaling" flag or a device property's "XPathValue". They live as long
    /// as the object does and are not saved with it.
    /// </summary>
    public static class AdditionalPropertyExtensions
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> Table = new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static void AddOrUpdateAdditionalProperty(this object target, string key, object value)
        {
            var values = Table.GetValue(target, _ => new Dictionary<string, object>());
            lock (values)
            {
                values[key] = value;
            }
        }

        public static void AddOrUpdateAdditionalPropertyRange(this object target, IDictionary<string, object> range)
        {
            foreach (var pair in range)
            {
                target.AddOrUpdateAdditionalProperty(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// A copy of the attached values, or null when the object has none.
        /// </summary>
        public static IDictionary<string, object> GetAdditionalProperties(this object target)
        {
            if (!Table.TryGetValue(target, out var values))
            {
                return null;
            }

            lock (values)
            {
                return new Dictionary<string, object>(values);
            }
        }

        public static void RemoveAdditionalProperties(this object target)
        {
            Table.Remove(target);
        }
    }
}
