namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Comparison of property values, and the switch that makes enum values save their item list.
    /// </summary>
    public static class IPropertyValueExtensions
    {
        /// <summary>
        /// While true, an enum value saves its item list with its value (GetSaveDictionary). Callers
        /// set it around one save and reset it after.
        /// </summary>
        public static bool ConsiderEnumItemsOnGetSaveDictionary { get; set; }

        /// <summary>
        /// Whether two values are the same by the values' own equality; two nulls are the same.
        /// </summary>
        public static bool IsSame(this IPropertyValue value, IPropertyValue other)
        {
            if (ReferenceEquals(value, other))
            {
                return true;
            }

            if (value == null || other == null)
            {
                return false;
            }

            return value.Equals(other);
        }
    }
}
