/*
 * Holds shared string values for column selection, together with two lists of date-time and
 * duration pattern strings.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.PropertyInspector.Defines
{
    /// <summary>
    /// Values keep their exact case: "date" and "name" are lowercase, while "Bool", "Columns" and
    /// "IsEnabled" are Pascal case. Code that matches against these strings depends on that case.
    /// </summary>
    public static class ColumnSelectionConstants
    {
        public static string Bool = "Bool";

        public static string Columns = "Columns";

        public static string Date = "date";

        public static string IsEnabled = "IsEnabled";

        public static string Name = "name";
    }

    public static class Formats
    {
        /// <summary>
        /// Letters such as nn, ii and PP are not .NET custom date-time specifiers, so
        /// DateTime.ToString would copy them through literally. These patterns cannot be passed to
        /// it as they stand.
        /// </summary>
        public static IList<string> DateTimeFormats = new List<string>
                                                          {
                                                              "mm/dd/yyyy (ddd) hh:nn:ss",
                                                              "yy/mm/dd PP ii:nn",
                                                              "yyyy/mm/dd",
                                                              "yy/m/d",
                                                              "mm/dd/yyyy",
                                                              "mm/dd/yy",
                                                              "dd/mm/yyyy",
                                                              "dd/mm/yy",
                                                              "mm/dd",
                                                              "dd/mm",
                                                              "hh:nn",
                                                              "hh:nn:ss",
                                                              "PP ii:nn",
                                                              "pp ii:nn:ss",
                                                              "ii:nn pp",
                                                              "ii:nn:ss PP"
                                                          };

        /// <summary>
        /// Duration patterns that run from three fractional-second digits down to whole seconds, in
        /// that order.
        /// </summary>
        public static IList<string> TimeFormats = new List<string>
                                                      {
                                                          "hhhh:nn:ss.fff",
                                                          "hhhh:nn:ss.ff",
                                                          "hhhh:nn:ss.f",
                                                          "hhhh:nn:ss"
                                                      };
    }
}
