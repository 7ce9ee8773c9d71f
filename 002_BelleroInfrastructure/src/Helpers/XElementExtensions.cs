using System;
using System.Xml.Linq;
using Bellero.Utilities;

namespace Bellero.Infrastructure.Helpers
{
  [CoverageExcludeAttribute]
  public static class XElementExtensions
  {
    /// <summary>
    /// Gets the value of the node with the value typed as int
    /// </summary>
    public static int ValueAsInt(this XElement element)
    {
      // A missing element and text that is not an integer both give 0, so they cannot be told
      // apart from a real zero.
      if (element == null)
        return 0;
      int value;
      // Uses the current culture; text such as " 12 " parses, while "12.5" or an overflowing value
      // returns 0.
      if (!Int32.TryParse(element.Value, out value))
        return 0;
      return value;
    }
  }
}
