using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain.Core.Common;

namespace Domain.Core.VariableManagement
{
    /// <summary>Rules of variables and data types that the domain and the editors share.</summary>
    public static class VariableHelper
    {
        private const string RangeSeparator = "..";

        /// <summary>
        /// The top objects of <paramref name="objectType"/> that <paramref name="changes"/> added: a change of a nested
        /// object (a member of a structure, a variable in a pasted folder) counts for the topmost added object of that kind
        /// above it.
        /// </summary>
        public static IList<Guid> GetParentIdsFromChanges(IEnumerable<ChangeInfo> changes, ObjectType objectType)
        {
            var changeList = changes?.ToList() ?? new List<ChangeInfo>();
            var addedOfType = new HashSet<Guid>(changeList.Where(c => c.ObjectType == objectType).Select(c => c.ObjectId));
            var result = new List<Guid>();
            foreach (var change in changeList)
            {
                var top = new[] { change.ObjectId }.Concat(change.ParentIds ?? new List<Guid>()).Where(addedOfType.Contains).LastOrDefault();
                if (top != Guid.Empty && !result.Contains(top))
                {
                    result.Add(top);
                }
            }

            return result;
        }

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
