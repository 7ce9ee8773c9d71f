/*
 * Edits a nullable unsigned duration with two template parts: an IntegerUpDown named "day" and a
 * DateTimeUpDown named "time" whose clock fields hold the rest. In Time mode DurationTime counts
 * milliseconds and the day spinner shows whole days. In TimeOfDay mode it counts seconds, the day
 * spinner and the "unit" text are collapsed, and the day spinner is written as zero.
 * ApplyDurationTime pushes the property into the spinners with their ValueChanged handlers
 * detached, and spinner edits flow back through ToDurationTime and SetCurrentValue. Only
 * ApplyDurationTime attaches those handlers, so both parts must be found before any edit reaches
 * DurationTime.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Bellero.Shared.Extensions;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.ThemesShared.Controls
{
  public class DurationTimeUpDown : Control
  {
    public static readonly DependencyProperty DurationTimeProperty;
    public static readonly DependencyProperty TypeProperty;
    /// <summary>
    /// Both parts are null until the template is applied, and they stay null if the template lacks
    /// them or gives them another type.
    /// </summary>
    private IntegerUpDown _day;
    private DateTimeUpDown _time;

    static DurationTimeUpDown()
    {
      // No default is given, so DurationTime starts as null and the spinners keep whatever the
      // template gives them.
      DurationTimeUpDown.DurationTimeProperty = DependencyProperty.Register("DurationTime", typeof (uint?), typeof (DurationTimeUpDown), new PropertyMetadata(new PropertyChangedCallback(DurationTimeUpDown.OnDurationTimeChanged)));
      DurationTimeUpDown.TypeProperty = DependencyProperty.Register("Type", typeof (DurationTimeUpDown.DurationType), typeof (DurationTimeUpDown), new PropertyMetadata(DurationTimeUpDown.DurationType.Time));
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (DurationTimeUpDown), new FrameworkPropertyMetadata(typeof (DurationTimeUpDown)));
    }

    public uint? DurationTime
    {
      get
      {
        return (uint?) GetValue(DurationTimeUpDown.DurationTimeProperty);
      }
      set
      {
        SetValue(DurationTimeUpDown.DurationTimeProperty, value);
      }
    }

    public DurationTimeUpDown.DurationType Type
    {
      get
      {
        return (DurationTimeUpDown.DurationType) GetValue(DurationTimeUpDown.TypeProperty);
      }
      set
      {
        SetValue(DurationTimeUpDown.TypeProperty, value);
      }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Handlers on parts from an earlier template are removed before the new parts are looked up,
      // so old spinners no longer write to DurationTime.
      if (this._day != null)
        this._day.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
      if (this._time != null)
        this._time.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      TextBlock unitText = this.GetTemplateChild("unit") as TextBlock;
      this._day = this.GetTemplateChild("day") as IntegerUpDown;
      this._time = this.GetTemplateChild("time") as DateTimeUpDown;
      // Visibility is set only here, so collapsing the parts for TimeOfDay takes effect when the
      // template is applied.
      if (this.Type == DurationTimeUpDown.DurationType.TimeOfDay)
      {
        if (this._day != null)
          this._day.Visibility = Visibility.Collapsed;
        if (unitText != null)
          unitText.Visibility = Visibility.Collapsed;
      }
      this.ApplyDurationTime();
    }

    private void OnDayValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // The day spinner is collapsed in TimeOfDay mode, so only Time mode turns a day change into
      // a new DurationTime.
      if (this.Type == DurationTimeUpDown.DurationType.TimeOfDay)
        return;
      // SetCurrentValue changes the value without replacing a binding or other value source set on
      // DurationTime.
      this.SetCurrentValue(DurationTimeUpDown.DurationTimeProperty, this.ToDurationTime());
    }

    private static void OnDurationTimeChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      ((DurationTimeUpDown) d).ApplyDurationTime();
    }

    private void ApplyDurationTime()
    {
      if (this._time == null || this._day == null)
        return;
      // The handlers are detached while the spinners are written, so setting their Value does not
      // run ToDurationTime and write DurationTime back in the middle of this update.
      this._day.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
      this._time.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      uint? durationTime = this.DurationTime;
      // A null duration leaves the spinners showing what they already hold; only the handlers are
      // reattached.
      if (!durationTime.HasValue)
      {
        this._day.ValueChanged += new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
        this._time.ValueChanged += new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      }
      else
      {
        TimeSpan timeSpan;
        if (this.Type == DurationTimeUpDown.DurationType.Time)
        {
          // For example, 90061001 ms is 1 day plus 3661001 ms, so the day spinner gets 1 and the
          // time part becomes 01:01:01.001.
          timeSpan = TimeSpan.FromMilliseconds(this.DurationTime.Value);
          this._day.Value = new int?(timeSpan.Days);
        }
        else
        {
          // Here the value is seconds and whole days are dropped. For example, 3725 gives
          // 01:02:05, and 90000 shows as 01:00:00 with day 0.
          timeSpan = TimeSpan.FromSeconds(this.DurationTime.Value);
          this._day.Value = new int?(0);
        }
        this._time.Value = new DateTime?(new DateTime(1970, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds));
        this._day.ValueChanged += new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
        this._time.ValueChanged += new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      }
    }

    private void OnTimeValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      this.SetCurrentValue(DurationTimeUpDown.DurationTimeProperty, this.ToDurationTime());
    }

    /// <summary>
    /// Returns null when the time spinner is empty or when the result cannot fit a uint, and the
    /// stored value when the spinners already match it to the second (to the millisecond in Time mode).
    /// </summary>
    private uint? ToDurationTime()
    {
      int spinnerDays = 0;
      int spinnerHours;
      int spinnerMinutes;
      int spinnerSeconds;
      int spinnerMilliseconds;
      // An empty day spinner counts as zero days.
      int? dayValue = this._day.Value;
      if (dayValue.HasValue)
      {
        dayValue = this._day.Value;
        spinnerDays = dayValue.Value;
      }
      DateTime? timeValue = this._time.Value;
      uint? newDurationTime;
      if (timeValue.HasValue)
      {
        timeValue = this._time.Value;
        DateTime dateTime = timeValue.Value;
        spinnerHours = dateTime.Hour;
        timeValue = this._time.Value;
        dateTime = timeValue.Value;
        spinnerMinutes = dateTime.Minute;
        timeValue = this._time.Value;
        dateTime = timeValue.Value;
        spinnerSeconds = dateTime.Second;
        timeValue = this._time.Value;
        dateTime = timeValue.Value;
        spinnerMilliseconds = dateTime.Millisecond;
      }
      else
      {
        newDurationTime = new uint?();
        return newDurationTime;
      }
      int storedDays = 0;
      int storedHours = 0;
      int storedMinutes = 0;
      int storedSeconds = 0;
      // Matching whole units (and milliseconds in Time mode) means the spinners just echo the
      // stored value, so the stored value is returned unchanged.
      if (this.GetCurrentValues(ref storedDays, ref storedHours, ref storedMinutes, ref storedSeconds) && spinnerDays == storedDays && spinnerHours == storedHours && spinnerMinutes == storedMinutes && spinnerSeconds == storedSeconds && (this.Type != DurationTimeUpDown.DurationType.Time || (uint) spinnerMilliseconds == this.DurationTime.Value % 1000U))
      {
        return this.DurationTime;
      }
      // Milliseconds are kept only if the spinner total stays within a second of the stored value.
      // For example, with 5250 stored, the spinner at 00:00:05.500 gives 5500. Moving the seconds
      // to 6 gives a total of 6250, a full second away, so milliseconds reset and the result is
      // 6000.
      if (spinnerMilliseconds > 0)
        spinnerMilliseconds = this.UpdateMilliseconds(spinnerDays, spinnerHours, spinnerMinutes, spinnerSeconds, spinnerMilliseconds);
      try
      {
        TimeSpan timeSpan = new TimeSpan(spinnerDays, spinnerHours, spinnerMinutes, spinnerSeconds, spinnerMilliseconds);
        // Time mode stores total milliseconds and TimeOfDay stores total seconds. Convert.ToUInt32
        // rounds a fractional TotalSeconds to the nearest whole number.
        newDurationTime = new uint?(Convert.ToUInt32(Type == DurationTimeUpDown.DurationType.Time ? timeSpan.TotalMilliseconds : timeSpan.TotalSeconds));
      }
      catch
      {
        // A TimeSpan out of range, or a total that is negative or too large for a uint (for
        // example from a negative day count), gives a null duration.
        newDurationTime = new uint?();
      }
      return newDurationTime;
    }

    /// <summary>
    /// Splits the stored DurationTime into whole days, hours, minutes and seconds with the same
    /// unit rules as ApplyDurationTime, so ToDurationTime can compare them with the spinners. It
    /// returns false, leaving the ref values unchanged, when the value does not parse.
    /// </summary>
    private bool GetCurrentValues(
      ref int days,
      ref int hours,
      ref int minutes,
      ref int seconds)
    {
      try
      {
        uint current;
        if (!Convert.ToString(this.GetValue(DurationTimeUpDown.DurationTimeProperty), CultureInfo.InvariantCulture).TryParseToUInt32(out current))
          return false;
        TimeSpan timeSpan;
        if (this.Type == DurationTimeUpDown.DurationType.Time)
        {
          timeSpan = TimeSpan.FromMilliseconds(current);
          days = timeSpan.Days;
        }
        else
        {
          timeSpan = TimeSpan.FromSeconds(current);
          days = 0;
        }
        hours = timeSpan.Hours;
        minutes = timeSpan.Minutes;
        seconds = timeSpan.Seconds;
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Returns 0 when the spinner total in milliseconds is a second or more from the stored
    /// DurationTime. Otherwise it returns the given milliseconds, and it also does so when the
    /// stored value does not parse.
    /// </summary>
    private int UpdateMilliseconds(int day, int hour, int minute, int second, int milliseconds)
    {
      uint current;
      if (!Convert.ToString(this.GetValue(DurationTimeUpDown.DurationTimeProperty), CultureInfo.InvariantCulture).TryParseToUInt32(out current))
        return milliseconds;
      TimeSpan timeSpan = new TimeSpan(day, hour, minute, second, milliseconds);
      double totalMilliseconds = timeSpan.TotalMilliseconds;
      try
      {
        if (Math.Abs(totalMilliseconds - current) >= 1000.0)
          return 0;
      }
      catch (System.OverflowException)
      {
      }
      return milliseconds;
    }

    /// <summary>
    /// In Time mode DurationTime is in milliseconds with a visible day spinner; in TimeOfDay mode
    /// it is in seconds with the day spinner hidden.
    /// </summary>
    public enum DurationType
    {
      Time,
      TimeOfDay,
    }
  }
}
