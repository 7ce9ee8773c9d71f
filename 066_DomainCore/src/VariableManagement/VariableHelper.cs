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
    

        /// <summary>The initial value of a new variable of <paramref name="dataType"/>: false, zero, an empty text; null for a structure or an unknown type.</summary>
        public static object GetDefaultInitialValue(string dataType)
        {
            if (!Enum.TryParse(dataType, out VariableTypes type) || type == VariableTypes.None)
            {
                return null;
            }

            switch (type)
            {
                case VariableTypes.BOOL:
                    return false;
                case VariableTypes.REAL:
                case VariableTypes.LREAL:
                    return 0.0;
                case VariableTypes.STRING:
                case VariableTypes.WSTRING:
                    return string.Empty;
                case VariableTypes.TIME:
                case VariableTypes.DATE:
                case VariableTypes.TIME_OF_DAY:
                case VariableTypes.DATE_AND_TIME:
                case VariableTypes.Color:
                    return null;
                default:
                    return 0;
            }
        }

        /// <summary>The smallest value of a numeric type; null for a type without one.</summary>
        public static object GetMinValue(VariableTypes type) => GetRange(type)?.Item1;

        /// <summary>The largest value of a numeric type; null for a type without one.</summary>
        public static object GetMaxValue(VariableTypes type) => GetRange(type)?.Item2;

        private static Tuple<object, object> GetRange(VariableTypes type)
        {
            switch (type)
            {
                case VariableTypes.SINT: return Tuple.Create<object, object>(sbyte.MinValue, sbyte.MaxValue);
                case VariableTypes.USINT:
                case VariableTypes.BYTE: return Tuple.Create<object, object>(byte.MinValue, byte.MaxValue);
                case VariableTypes.INT: return Tuple.Create<object, object>(short.MinValue, short.MaxValue);
                case VariableTypes.UINT:
                case VariableTypes.WORD: return Tuple.Create<object, object>(ushort.MinValue, ushort.MaxValue);
                case VariableTypes.DINT: return Tuple.Create<object, object>(int.MinValue, int.MaxValue);
                case VariableTypes.UDINT:
                case VariableTypes.DWORD: return Tuple.Create<object, object>(uint.MinValue, uint.MaxValue);
                case VariableTypes.LINT: return Tuple.Create<object, object>(long.MinValue, long.MaxValue);
                case VariableTypes.ULINT:
                case VariableTypes.LWORD: return Tuple.Create<object, object>(ulong.MinValue, ulong.MaxValue);
                case VariableTypes.REAL: return Tuple.Create<object, object>(float.MinValue, float.MaxValue);
                case VariableTypes.LREAL: return Tuple.Create<object, object>(double.MinValue, double.MaxValue);
                default: return null;
            }
        }

        /// <summary>
        /// Whether <paramref name="dimension"/> is a valid array dimension (element counts or index ranges, separated by
        /// commas) whose elements number at most <paramref name="maxElements"/>; an import also takes an empty dimension.
        /// </summary>
        public static bool ValidateDimension(string dimension, int maxElements, bool isForImport = false)
        {
            if (string.IsNullOrWhiteSpace(dimension))
            {
                return isForImport;
            }

            long elements = 1;
            foreach (var axis in GetDimensionWithIndex(dimension).Split(','))
            {
                var bounds = axis.Split(new[] { RangeSeparator }, StringSplitOptions.None);
                if (bounds.Length != 2
                    || !int.TryParse(bounds[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var lower)
                    || !int.TryParse(bounds[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var upper)
                    || upper < lower)
                {
                    return false;
                }

                elements *= (long)upper - lower + 1;
            }

            return maxElements <= 0 || elements <= maxElements;
        }

        /// <summary>The number of elements of each axis of a dimension ("0..2,1..4" gives "3,4"); null when it is no valid dimension.</summary>
        public static string GetSimplifiedDimension(this string dimension)
        {
            if (string.IsNullOrWhiteSpace(dimension))
            {
                return null;
            }

            var counts = new List<string>();
            foreach (var axis in GetDimensionWithIndex(dimension).Split(','))
            {
                var bounds = axis.Split(new[] { RangeSeparator }, StringSplitOptions.None);
                if (bounds.Length != 2
                    || !int.TryParse(bounds[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var lower)
                    || !int.TryParse(bounds[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var upper)
                    || upper < lower)
                {
                    return null;
                }

                counts.Add((upper - lower + 1).ToString(CultureInfo.InvariantCulture));
            }

            return string.Join(",", counts);
        }

        /// <summary>The data types a bool alarm can watch: a bit.</summary>
        public static string[] GetSupportedDataTypesForBoolAlarm() => new[] { nameof(VariableTypes.BOOL) };

        /// <summary>The data types a level alarm can watch: the numbers.</summary>
        public static string[] GetSupportedDataTypesForLevelAlarm() =>
            Enum.GetNames(typeof(VariableTypes)).SkipWhile(n => n != nameof(VariableTypes.SINT)).TakeWhile(n => n != nameof(VariableTypes.STRING)).ToArray();
    }
}
