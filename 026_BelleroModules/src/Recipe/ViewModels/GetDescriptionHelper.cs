/*
 * Builds a description from a label, an optional count and a property name, joined by single
 * spaces.
 */
using System.Globalization;
using System.Text;

namespace Bellero.Modules.Recipe.ViewModels
{
    public static class GetDescriptionHelper
    {
        /// <summary>
        /// For example, ("Max", "Fat", true, 3) gives "Max 3 Fat" and ("Max", "Fat") gives "Max
        /// Fat". The count uses invariant culture, so its digits do not change with locale.
        /// </summary>
        public static StringBuilder GetDescription(string label, string propertyName, bool isCountRequired = false, int count = 0) {
            var description = new StringBuilder();
            description.Append(label);
            description.Append(" ");
            if (isCountRequired) {
                description.Append(count.ToString(CultureInfo.InvariantCulture));
                description.Append(" ");
            }
            description.Append(propertyName);
            return description;
        }
    }
}
