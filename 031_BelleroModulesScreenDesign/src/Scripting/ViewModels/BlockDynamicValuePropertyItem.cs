/*
 * Wraps a script-block property whose value type is chosen at run time by the block's "DataType"
 * entry, with "Int" used when the entry is absent. The type name is looked up in TypeMap to get a
 * primitive type and optional bounds; an unknown name reads as String with null bounds. Reading
 * converts the stored value to that primitive type, while writing turns any non-null value into a
 * string before the base item stores it. DateTime values are relabeled Utc on write and Local on
 * read, and Refresh re-announces DataType, Min and Max.
 */
using System;
using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using PrimitiveValueConverter = Domain.Core.Common.PrimitiveValueConverter;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockDynamicValuePropertyItem : BlockPropertyItem
    {
        private string _dataType;

        #region Definitions
        private static readonly DateTime MinDate = new DateTime(1970, 1, 1);
        private static readonly DateTime MaxDate = new DateTime(2106, 2, 7, 6, 28, 15);
        private static readonly DateTime TimeOfDayMax = new DateTime(2106, 2, 7, 23, 59, 59);
        private static readonly DateTime TimeOfDayMin = new DateTime(1970, 1, 1, 0, 0, 0);

        /// <summary>
        /// Each entry is (primitive type, min, max); Bool, String and Address carry null bounds, so
        /// Min and Max are null for them.
        /// </summary>
        private static readonly Dictionary<string, (PrimitiveType, object, object)> TypeMap =
            new Dictionary<string, (PrimitiveType, object, object)>
            {
                {"Bool", (PrimitiveType.Boolean, null, null)},
                {"String", (PrimitiveType.String, null, null)},

                {"Int", (PrimitiveType.Int64, (long)int.MinValue, (long)uint.MaxValue)},
                {"Float", (PrimitiveType.Real64, double.MinValue, double.MaxValue)},
                {"Time", (PrimitiveType.Time, (long)int.MinValue, (long)int.MaxValue)},
                {"Date", (PrimitiveType.Date, MinDate, MaxDate)},
                {"TimeOfDay", (PrimitiveType.TimeOfDay, TimeOfDayMin, TimeOfDayMax)},
                {"DateAndTime", (PrimitiveType.DateTime, MinDate, MaxDate)},
                {"Address", (PrimitiveType.String, null, null)}
            };
        #endregion

        public override object Value
        {
            get
            {
                var type = GetPrimitiveDataType();
                var value = PrimitiveValueConverter.TryConvert(type, base.Value);

                // Only PrimitiveType.DateTime takes this path: the value is converted to UTC and
                // then relabeled Local without shifting the clock, mirroring the setter's Utc
                // relabel.
                if (type == PrimitiveType.DateTime && value is DateTime)
                {
                    var dateTime = (DateTime) value;
                    return ChangeDateTimeKind(dateTime.ToUniversalTime(), DateTimeKind.Local);
                }

                return value;
            }
            set
            {
                // Null writes are dropped here, so this setter cannot clear the stored value.
                if (value == null)
                {
                    return;
                }

                // A DateTime keeps its clock fields and is only relabeled Utc before conversion;
                // for example, 14:30 Local is stored as 14:30 Utc, not shifted by the offset.
                base.Value = value is DateTime
                    ? PrimitiveValueConverter.ConvertToString(
                        ChangeDateTimeKind((DateTime)value, DateTimeKind.Utc))
                    : PrimitiveValueConverter.ConvertToString(value);
            }
        }

        /// <summary>
        /// Rebuilds the value to whole seconds, so milliseconds are lost; for the Date type the
        /// time part is also zeroed.
        /// </summary>
        private DateTime ChangeDateTimeKind(DateTime dateTime, DateTimeKind kind)
        {
            return GetPrimitiveDataType() != PrimitiveType.Date
                ? new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, kind)
                : new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, kind);
        }

        /// <summary>
        /// Cached until Refresh, but GetPrimitiveDataType, GetMin and GetMax read the block entry
        /// again on every call.
        /// </summary>
        public string DataType => _dataType ?? (_dataType = GetDataType());
        public object Min => GetMin();
        public object Max => GetMax();

        public BlockDynamicValuePropertyItem(PropertyDefinition propertyDefinition,
            IProperty property, ScriptPropertyMetadata metadata) : base(propertyDefinition, property, metadata)
        {
        }

        public override void Refresh()
        {
            // The cache is cleared before the notices, so bindings that re-read DataType get the
            // current block entry.
            _dataType = null;
            OnPropertyChanged(nameof(DataType));
            OnPropertyChanged(nameof(Min));
            OnPropertyChanged(nameof(Max));

            base.Refresh();
        }

        private string GetDataType()
        {
            return ScriptBlock.GetValueOrDefault("DataType", "Int");
        }

        private PrimitiveType GetPrimitiveDataType()
        {
            return TypeMap.TryGetValue(GetDataType(), out var resultValue) ? resultValue.Item1 : PrimitiveType.String;
        }

        private object GetMin()
        {
            return TypeMap.TryGetValue(GetDataType(), out var resultValue) ? resultValue.Item2 : null;
        }

        private object GetMax()
        {
            return TypeMap.TryGetValue(GetDataType(), out var resultValue) ? resultValue.Item3 : null;
        }
    }
}
