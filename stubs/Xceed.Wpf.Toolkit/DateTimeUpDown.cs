// Stand-in for Xceed.Wpf.Toolkit's DateTimeUpDown and DateTimePicker (outside library, not served by NuGet): a
// date and time edited as text in the control's culture and format, and stepped with the keys or the wheel.
using System;
using System.Globalization;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat
    {
        FullDateTime,
        LongDate,
        LongTime,
        MonthDay,
        RFC1123,
        ShortDate,
        ShortTime,
        SortableDateTime,
        UniversalSortableDateTime,
        YearMonth,
        Custom,
    }

    public class DateTimeUpDown : UpDownBase<DateTime?>
    {
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            "Format", typeof(DateTimeFormat), typeof(DateTimeUpDown), new UIPropertyMetadata(DateTimeFormat.FullDateTime, OnFormatChanged));

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register(
            "FormatString", typeof(string), typeof(DateTimeUpDown), new UIPropertyMetadata(default(string), OnFormatChanged));

        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            "Kind", typeof(DateTimeKind), typeof(DateTimeUpDown), new FrameworkPropertyMetadata(DateTimeKind.Unspecified));

        public DateTimeFormat Format
        {
            get => (DateTimeFormat)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        /// <summary>The .NET format used when <see cref="Format"/> is Custom.</summary>
        public string FormatString
        {
            get => (string)GetValue(FormatStringProperty);
            set => SetValue(FormatStringProperty, value);
        }

        public DateTimeKind Kind
        {
            get => (DateTimeKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        protected override DateTime? ConvertTextToValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            var culture = CultureInfo ?? CultureInfo.CurrentCulture;
            var format = GetFormatString();
            if (!DateTime.TryParseExact(text, format, culture, DateTimeStyles.None, out var result)
                && !DateTime.TryParse(text, culture, DateTimeStyles.None, out result))
            {
                throw new FormatException($"'{text}' is not a date and time.");
            }

            return CoerceToRange(DateTime.SpecifyKind(result, Kind));
        }

        protected override string ConvertValueToText()
        {
            return Value?.ToString(GetFormatString(), CultureInfo ?? CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>One day up, or one minute for a format that shows no date.</summary>
        protected override void OnIncrement()
        {
            Value = Value.HasValue ? CoerceToRange(Step(Value.Value, 1)) : DefaultValue ?? DateTime.Now;
        }

        protected override void OnDecrement()
        {
            Value = Value.HasValue ? CoerceToRange(Step(Value.Value, -1)) : DefaultValue ?? DateTime.Now;
        }

        protected override DateTime? OnCoerceValue(DateTime? baseValue)
        {
            return baseValue.HasValue && ClipValueToMinMax ? CoerceToRange(baseValue.Value) : baseValue;
        }

        /// <summary>
        /// This stub always steps by a whole day, or by a minute when the format shows no date; the
        /// Xceed control steps the date or time part that the caret is in.
        /// </summary>
        private DateTime Step(DateTime value, int sign)
        {
            var format = GetFormatString();
            var showsDate = format.Length > 1 ? format.IndexOfAny(new[] { 'd', 'M', 'y' }) >= 0 : "dDfFgGmMrRsuUyY".IndexOf(format[0]) >= 0;
            try
            {
                return showsDate ? value.AddDays(sign) : value.AddMinutes(sign);
            }
            catch (ArgumentOutOfRangeException)
            {
                return value;
            }
        }

        private DateTime CoerceToRange(DateTime value)
        {
            if (Minimum.HasValue && value < Minimum.Value)
            {
                return Minimum.Value;
            }

            if (Maximum.HasValue && value > Maximum.Value)
            {
                return Maximum.Value;
            }

            return value;
        }

        private string GetFormatString()
        {
            switch (Format)
            {
                case DateTimeFormat.Custom:
                    return string.IsNullOrEmpty(FormatString) ? "G" : FormatString;
                case DateTimeFormat.FullDateTime:
                    return "F";
                case DateTimeFormat.LongDate:
                    return "D";
                case DateTimeFormat.LongTime:
                    return "T";
                case DateTimeFormat.MonthDay:
                    return "M";
                case DateTimeFormat.RFC1123:
                    return "R";
                case DateTimeFormat.ShortDate:
                    return "d";
                case DateTimeFormat.ShortTime:
                    return "t";
                case DateTimeFormat.SortableDateTime:
                    return "s";
                case DateTimeFormat.UniversalSortableDateTime:
                    return "u";
                case DateTimeFormat.YearMonth:
                    return "Y";
                default:
                    return "G";
            }
        }

        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DateTimeUpDown)d).SyncTextAndValueProperties(false, null);
        }
    }

    /// <summary>A date and time up-down (the original's calendar drop-down is left out).</summary>
    public class DateTimePicker : DateTimeUpDown
    {
    }
}
