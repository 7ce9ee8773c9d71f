using System;
using System.Globalization;
using System.Linq;

namespace Domain.Core.VariableManagement
{
    /// <summary>Rules of variables and data types that the domain and the editors share.</summary>
    public static class VariableHelper
    {
        private const string RangeSeparator = "..";

        /// <summary>
        /// The dimension with the index range of each axis: an element count becomes the range from 0 ("10" gives "0..9"),
        /// a range stays as written; axes are separated by commas ("2,1..3" gives "0..1,1..3").
        /// </summary>
        public static string GetDimensionWithIndex(string dimension)
        {
            if (string.IsNullOrWhiteSpace(dimension))
            {
                return dimension;
            }

            return string.Join(",", dimension.Split(',').Select(axis =>
            {
                var trimmed = axis.Trim();
                if (trimmed.Contains(RangeSeparator))
                {
                    return trimmed;
                }

                return int.TryParse(trimmed, NumberStyles.Integer, CultureInfo.InvariantCulture, out var count) && count > 0
                    ? "0" + RangeSeparator + (count - 1).ToString(CultureInfo.InvariantCulture)
                    : trimmed;
            }));
        }
    }
}
