/*
 * Converts an XML element's text to an int, falling back to 0 when the element is null.
 */
using System.Xml.Linq;

namespace Bellero.Utilities
{
    [CoverageExclude]
    public static class XElementExtensions
    {
        public static int ValueAsInt(this XElement element)
        {
            if (element == null)
            {
                return 0;
            }

            // Text that fails to parse, such as "12a" or a number beyond int range, also gives 0.
            return int.TryParse(element.Value, out var parsed) ? parsed : 0;
        }
    }
}
