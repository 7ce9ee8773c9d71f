/*
 * Keeps a duration string in step with two editable parts: a day count and a time of day carried
 * in a DateTime. Setting TimeDuration parses the text and pushes both parts while
 * _ignorePartChange is raised, so the part callbacks neither coerce nor write back. Editing either
 * part formats both parts back into TimeDuration, which is then parsed again into normalized
 * parts. The part coercions fill empty parts from DefaultValue and reject edits that would take
 * the combined duration below MinimumTimeDuration or above MaximumTimeDuration.
 */
namespace Bellero.ThemesShared.Controls;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Bellero.Shared.Extensions;

using Xceed.Wpf.Toolkit;

public class CustomTimeSpanUpDown : Control
{
    /// <summary>
    /// The combined duration text; it is coerced first (empty text becomes DefaultValue) and then
    /// split into DayPart and TimeSpanPart by its changed callback.
    /// </summary>
    public static readonly DependencyProperty TimeDurationProperty = DependencyProperty.Register(
        "TimeDuration",
        typeof (string),
        typeof (CustomTimeSpanUpDown),
        new PropertyMetadata(null, TimeSpanDurationPropertyChanged, CoerceTimeDuration));

    /// <summary>
    /// Duration text read by three coercions: for empty TimeDuration, and for filling DayPart or
    /// TimeSpanPart while that part is still null.
    /// </summary>
    public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register(
        "DefaultValue",
        typeof (string),
        typeof (CustomTimeSpanUpDown),
        new PropertyMetadata(null));

    /// <summary>
    /// Whole days of the duration; after parsing it can be negative while the time part stays
    /// within one day.
    /// </summary>
    public static readonly DependencyProperty DayPartProperty = DependencyProperty.Register(
        "DayPart",
        typeof (int?),
        typeof (CustomTimeSpanUpDown),
        new PropertyMetadata(null, PartValueChanged, CoerceDayPart));

    /// <summary>
    /// Lower bound in the same text formats as TimeDuration, parsed again on every check; null or
    /// empty disables the check.
    /// </summary>
    public static readonly DependencyProperty MinimumTimeDurationProperty = DependencyProperty.Register(
        nameof(MinimumTimeDuration),
        typeof (string),
        typeof (CustomTimeSpanUpDown),
        new PropertyMetadata(null));

    public static readonly DependencyProperty MaximumTimeDurationProperty = DependencyProperty.Register(
        nameof(MaximumTimeDuration),
        typeof (string),
        typeof (CustomTimeSpanUpDown),
        new PropertyMetadata(null));

    // Using a DependencyProperty as the backing store for TimeSpanPart.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty TimeSpanPartProperty = DependencyProperty.Register(
        nameof(TimeSpanPart),
        typeof (DateTime?),
        typeof (CustomTimeSpanUpDown),
        new PropertyMetadata(null, PartValueChanged, CoerceTimePart));

    /// <summary>
    /// Raised while the control writes one part from the other or from TimeDuration; it makes both
    /// part coercions return values unchanged and stops PartValueChanged from rewriting
    /// TimeDuration, which would otherwise feed back into the parse.
    /// </summary>
    private bool _ignorePartChange;

    /// <summary>
    /// Points the default style key at this type, so the control takes the style declared for
    /// CustomTimeSpanUpDown instead of the base Control style.
    /// </summary>
    static CustomTimeSpanUpDown()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof (CustomTimeSpanUpDown), new FrameworkPropertyMetadata(typeof (CustomTimeSpanUpDown)));
    }

    public string? TimeDuration
    {
        get => (string?)GetValue(TimeDurationProperty);
        set => SetValue(TimeDurationProperty, value);
    }

    public string? DefaultValue
    {
        get => (string?)GetValue(DefaultValueProperty);
        set => SetValue(DefaultValueProperty, value);
    }

    public DateTime? TimeSpanPart
    {
        get => (DateTime?)GetValue(TimeSpanPartProperty);
        set => SetValue(TimeSpanPartProperty, value);
    }

    public int? DayPart
    {
        get => (int?)GetValue(DayPartProperty);
        set => SetValue(DayPartProperty, value);
    }

    public string? MinimumTimeDuration
    {
        get => (string?)GetValue(MinimumTimeDurationProperty);
        set => SetValue(MinimumTimeDurationProperty, value);
    }

    public string? MaximumTimeDuration
    {
        get => (string?)GetValue(MaximumTimeDurationProperty);
        set => SetValue(MaximumTimeDurationProperty, value);
    }

    private static void TimeSpanDurationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = d as CustomTimeSpanUpDown ?? throw new InvalidOperationException("Expected type is CustomTimeSpanUpDown");
        control._ignorePartChange = true;

        try
        {
            // Clearing the text clears both parts; the flag is already set, so the part callbacks
            // do not rebuild a string from the nulls.
            if (e.NewValue == null)
            {
                control.SetCurrentValue(DayPartProperty, null);
                control.SetCurrentValue(TimeSpanPartProperty, null);
                return;
            }

            (int rawDays, TimeSpan rawTimeSpan) = ConvertStringToTimeSpan(e.NewValue.ToString()!);

            control.SetCurrentValue(DayPartProperty, rawDays);
            // Only the time fields of this DateTime matter; the date is a fixed carrier. Days were
            // split off by the parse, so hours stay in 0–23.
            control.SetCurrentValue(
                TimeSpanPartProperty,
                new DateTime(
                    1970, 1, 1,
                    rawTimeSpan.Hours,
                    rawTimeSpan.Minutes,
                    rawTimeSpan.Seconds,
                    rawTimeSpan.Milliseconds));
        }
        finally
        {
            // Reset in finally so a parse or SetCurrentValue failure cannot leave part edits
            // permanently ignored.
            control._ignorePartChange = false;
        }
    }

    /// <summary>
    /// Falls back to DefaultValue when the incoming text is empty, provided a default is set.
    /// </summary>
    private static object? CoerceTimeDuration(DependencyObject d, object? baseValue)
    {
        var control = d as CustomTimeSpanUpDown ?? throw new InvalidOperationException("Expected type is CustomTimeSpanUpDown");

        // Returning DefaultValue here makes the changed callback parse the default into the parts.
        if (string.IsNullOrEmpty(baseValue as string) && !string.IsNullOrEmpty(control.DefaultValue))
        {
            return control.DefaultValue;
        }

        return baseValue;
    }

    /// <summary>
    /// Order matters: the sync flag short-circuits everything, then default filling, then the
    /// minimum and maximum checks, each judged against the current time part.
    /// </summary>
    private static object CoerceDayPart(DependencyObject d, object? baseValue)
    {
        var control = d as CustomTimeSpanUpDown ?? throw new InvalidOperationException("Expected type is CustomTimeSpanUpDown");

        if (control._ignorePartChange)
        {
            return baseValue!;
        }

        // The first value given to an empty DayPart is replaced by the default's day count, and
        // the time part is filled from the default if it is also empty.
        if (control.DayPart == null && !string.IsNullOrEmpty(control.DefaultValue))
        {
            return SetTimePart(control) ?? baseValue!;
        }

        // A rejected edit returns the current DayPart, so the property keeps its old value.
        if (baseValue != null && !string.IsNullOrEmpty(control.MinimumTimeDuration) && IsNewValueLessThanMinimum(baseValue, control))
        {
            return control.DayPart!;
        }

        if (baseValue != null && !string.IsNullOrEmpty(control.MaximumTimeDuration) && IsNewValueGreaterThanMaximum(baseValue, control))
        {
            return control.DayPart!;
        }

        return baseValue!;
    }

    /// <summary>
    /// Combines the proposed day count with the current time of day (zero when unset); e.g. 2 days
    /// with 05:00 against a maximum of "2 04:00:00.000" gives 2.05:00 &gt; 2.04:00, so the edit is
    /// refused.
    /// </summary>
    private static bool IsNewValueGreaterThanMaximum(object? baseValue, CustomTimeSpanUpDown control)
    {
        TimeSpan currentTimeSpanPart = control.TimeSpanPart?.TimeOfDay ?? TimeSpan.Zero;

        var timeSpan = new TimeSpan((int)baseValue!, currentTimeSpanPart.Hours, currentTimeSpanPart.Minutes, currentTimeSpanPart.Seconds, currentTimeSpanPart.Milliseconds);

        TimeSpan timeSpanMax = GetTimeSpanDuration(control.MaximumTimeDuration!);

        return timeSpan > timeSpanMax;
    }

    private static bool IsNewValueLessThanMinimum(object? baseValue, CustomTimeSpanUpDown control)
    {
        TimeSpan currentTimeSpanPart = control.TimeSpanPart?.TimeOfDay ?? TimeSpan.Zero;
        var timeSpan = new TimeSpan(
            (int)baseValue!, currentTimeSpanPart.Hours, currentTimeSpanPart.Minutes, currentTimeSpanPart.Seconds, currentTimeSpanPart.Milliseconds);

        TimeSpan timeSpanDuration = GetTimeSpanDuration(control.MinimumTimeDuration!);

        return timeSpan < timeSpanDuration;
    }

    /// <summary>
    /// Takes the default's time only when TimeSpanPart is empty, under the flag so that write skips
    /// coercion, and returns the default's day count for the DayPart coercion to use.
    /// </summary>
    private static object? SetTimePart(CustomTimeSpanUpDown control)
    {
        (int defaultDayPart, TimeSpan defaultTimeSpanPart) = ConvertStringToTimeSpan(control.DefaultValue!);

        if (control.TimeSpanPart == null)
        {
            try
            {
                control._ignorePartChange = true;
                control.SetCurrentValue(
                    TimeSpanPartProperty,
                    new DateTime(
                        1970, 1, 1,
                        defaultTimeSpanPart.Hours,
                        defaultTimeSpanPart.Minutes,
                        defaultTimeSpanPart.Seconds,
                        defaultTimeSpanPart.Milliseconds));
            }
            finally
            {
                control._ignorePartChange = false;
            }
        }

        return defaultDayPart;
    }

    /// <summary>
    /// Mirrors CoerceDayPart for the time of day: default filling first, then bounds that use the
    /// current DayPart (zero when unset).
    /// </summary>
    private static object? CoerceTimePart(DependencyObject d, object? baseValue)
    {
        var control = d as CustomTimeSpanUpDown ?? throw new InvalidOperationException("Expected type is CustomTimeSpanUpDown");

        // Null passes through uncoerced, so the time part can always be cleared.
        if (baseValue == null || control._ignorePartChange)
        {
            return baseValue;
        }

        if (control.TimeSpanPart == null && !string.IsNullOrEmpty(control.DefaultValue))
        {
            return SetDayPart(control);
        }

        if (!string.IsNullOrEmpty(control.MinimumTimeDuration) && IsLessThanMinimumTimeSpan(baseValue, control))
        {
            return control.TimeSpanPart;
        }

        if (!string.IsNullOrEmpty(control.MaximumTimeDuration) && IsGreaterThanMaximumTimeSpan(baseValue, control))
        {
            return control.TimeSpanPart;
        }

        return baseValue;
    }

    private static bool IsGreaterThanMaximumTimeSpan(object baseValue, CustomTimeSpanUpDown control)
    {
        TimeSpan newTimeSpanPart = ((DateTime)baseValue).TimeOfDay;

        var timeSpan = new TimeSpan(control.DayPart ?? 0, newTimeSpanPart.Hours, newTimeSpanPart.Minutes, newTimeSpanPart.Seconds, newTimeSpanPart.Milliseconds);

        TimeSpan timeSpanMax = GetTimeSpanDuration(control.MaximumTimeDuration!);

        return timeSpan > timeSpanMax;
    }

    private static bool IsLessThanMinimumTimeSpan(object baseValue, CustomTimeSpanUpDown control)
    {
        TimeSpan newTimeSpanPart = ((DateTime)baseValue).TimeOfDay;

        var timeSpan = new TimeSpan(control.DayPart ?? 0, newTimeSpanPart.Hours, newTimeSpanPart.Minutes, newTimeSpanPart.Seconds, newTimeSpanPart.Milliseconds);

        TimeSpan timeSpanMin = GetTimeSpanDuration(control.MinimumTimeDuration!);

        return timeSpan < timeSpanMin;
    }

    /// <summary>
    /// Fills DayPart from the default only when it is empty, then returns the default's time in
    /// place of the incoming value.
    /// </summary>
    private static object SetDayPart(CustomTimeSpanUpDown control)
    {
        (int defaultDayPart, TimeSpan defaultTimeSpanPart) = ConvertStringToTimeSpan(control.DefaultValue!);

        if (control.DayPart == null)
        {
            try
            {
                control._ignorePartChange = true;
                control.SetCurrentValue(DayPartProperty, defaultDayPart);
            }
            finally
            {
                control._ignorePartChange = false;
            }
        }

        return new DateTime(1970, 1, 1, defaultTimeSpanPart.Hours, defaultTimeSpanPart.Minutes, defaultTimeSpanPart.Seconds, defaultTimeSpanPart.Milliseconds);
    }

    /// <summary>
    /// Any part change outside a sync rebuilds TimeDuration; its changed callback then re-parses
    /// that text and writes normalized parts under the flag.
    /// </summary>
    private static void PartValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = d as CustomTimeSpanUpDown ?? throw new InvalidOperationException("Expected type is CustomTimeSpanUpDown");
        if (!control._ignorePartChange)
        {
            control.SetCurrentValue(TimeDurationProperty, control.ConvertTimeSpanToString());
        }
    }

    /// <summary>
    /// Reads the raw property values so a missing part counts as zero; null only when both parts
    /// are empty.
    /// </summary>
    private string? ConvertTimeSpanToString()
    {
        var dayPart = (int?)GetValue(DayPartProperty);
        var timeSpanPart = (DateTime?)GetValue(TimeSpanPartProperty);

        if (dayPart == null && timeSpanPart == null)
        {
            return null;
        }

        int argD = dayPart ?? 0;
        var argH = 0;
        var argMm = 0;
        var argSs = 0;
        var argFff = 0;

        if (timeSpanPart != null)
        {
            argH = timeSpanPart.Value.Hour;
            argMm = timeSpanPart.Value.Minute;
            argSs = timeSpanPart.Value.Second;
            argFff = timeSpanPart.Value.Millisecond;
        }

        // E.g. DayPart 2 with 03:04:05.006 gives "2 03:04:05.006"; DayPart -1 with 22:30 gives "-1
        // 22:30:00.000".
        return string.Format(CultureInfo.InvariantCulture, "{0:D} {1:D2}:{2:D2}:{3:D2}.{4:D3}", argD, argH, argMm, argSs, argFff);
    }

    /// <summary>
    /// Adjust Negative TimeSpan to Days
    /// </summary>
    /// <param name="timeSpan">The TimeSpan Value</param>
    private static (int, TimeSpan) AdjustNegativeTimeSpanToDays(TimeSpan timeSpan)
    {
        // Borrows from larger units so that only the day count stays negative: -01:30:00 has Days
        // 0, Hours -1, Minutes -30; minutes become 30 with hours -2, then hours become 22 with
        // days -1, giving (-1, 22:30:00), still a total of -1.5 hours.
        var days = timeSpan.Days;
        var hours = timeSpan.Hours;
        var minutes = timeSpan.Minutes;
        var seconds = timeSpan.Seconds;
        var millisecond = timeSpan.Milliseconds;

        if (millisecond < 0)
        {
            seconds--;
            millisecond = 1000 + millisecond;
        }

        if (seconds < 0)
        {
            minutes--;
            seconds = 60 + seconds;
        }

        if (minutes < 0)
        {
            hours--;
            minutes = 60 + minutes;
        }

        if (hours < 0)
        {
            days--;
            hours = 24 + hours;
        }

        return (days, new TimeSpan(0, hours, minutes, seconds, millisecond));
    }

    /// <summary>
    /// Tries three readings in order and returns days plus an in-day time; empty or unparseable
    /// text yields (0, zero) rather than failing.
    /// </summary>
    private static (int, TimeSpan) ConvertStringToTimeSpan(string value)
    {
        var sign = 1;
        if (string.IsNullOrEmpty(value))
        {
            return (0, TimeSpan.Zero);
        }

        // try with milliseconds.
        if (value.TryParseToInt64(out long milliseconds))
        {
            // E.g. "90061001" is 1 day 01:01:01.001 and returns (1, 01:01:01.001).
            return AdjustNegativeTimeSpanToDays(TimeSpan.FromMilliseconds(milliseconds));
        }

        // The sign is stripped so the TimeSpan parsers see an unsigned value; the millisecond
        // branch above already accepted signed whole numbers.
        if (value.StartsWith("-"))
        {
            value = value.Remove(0, 1);
            sign = -1;
        }

        // try with "h\:mm\:ss\.fff" format
        if (TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out TimeSpan result))
        {
            return AdjustNegativeTimeSpanToDays(sign < 0 ? result.Negate() : result);
        }

        // try with "d\ hh\:mm\:ss\.fff" format
        if (TimeSpan.TryParseExact(value, @"d\ hh\:mm\:ss\.fff", CultureInfo.InvariantCulture, out TimeSpan resultWithDay))
        {
            // Only the day count takes the sign in this branch: "-1 22:30:00.000" becomes -1 day
            // plus 22:30, i.e. -1.5 hours.
            return AdjustNegativeTimeSpanToDays(new TimeSpan(resultWithDay.Days * sign, resultWithDay.Hours, resultWithDay.Minutes, resultWithDay.Seconds, resultWithDay.Milliseconds));
        }

        return (0, TimeSpan.Zero);
    }

    /// <summary>
    /// Reassembles the parsed pair into one TimeSpan for the minimum and maximum comparisons;
    /// unparseable bounds become zero.
    /// </summary>
    private static TimeSpan GetTimeSpanDuration(string timeSpanDuration)
    {
        (int days, TimeSpan time) = ConvertStringToTimeSpan(timeSpanDuration);
        return new TimeSpan(days, time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
    }
}
