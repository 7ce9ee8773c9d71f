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
    private IntegerUpDown _day;
    private DateTimeUpDown _time;

    static DurationTimeUpDown()
    {
      DurationTimeUpDown.DurationTimeProperty = DependencyProperty.Register("DurationTime", typeof (uint?), typeof (DurationTimeUpDown), new PropertyMetadata(new PropertyChangedCallback(DurationTimeUpDown.OnDurationTimeChanged)));
      DurationTimeUpDown.TypeProperty = DependencyProperty.Register("Type", typeof (DurationTimeUpDown.DurationType), typeof (DurationTimeUpDown), new PropertyMetadata((object) DurationTimeUpDown.DurationType.Time));
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (DurationTimeUpDown), (PropertyMetadata) new FrameworkPropertyMetadata((object) typeof (DurationTimeUpDown)));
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
      if (this._day != null)
        this._day.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
      if (this._time != null)
        this._time.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      TextBlock templateChild1 = this.GetTemplateChild("unit") as TextBlock;
      this._day = this.GetTemplateChild("day") as IntegerUpDown;
      this._time = this.GetTemplateChild("time") as DateTimeUpDown;
      if (this.Type == DurationTimeUpDown.DurationType.TimeOfDay)
      {
        if (this._day != null)
          this._day.Visibility = Visibility.Collapsed;
        if (templateChild1 != null)
          templateChild1.Visibility = Visibility.Collapsed;
      }
      this.ApplyDurationTime();
    }

    private void OnDayValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      // The day spinner is collapsed in TimeOfDay mode, so only Time mode turns a day change into
      // a new DurationTime.
      if (this.Type == DurationTimeUpDown.DurationType.TimeOfDay)
        return;
      this.SetCurrentValue(DurationTimeUpDown.DurationTimeProperty, (object) this.ToDurationTime());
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
      // Handlers are detached while the spinners are written, so the writes below do not feed back
      // into DurationTime; both paths reattach them.
      this._day.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
      this._time.ValueChanged -= new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      uint? durationTime = this.DurationTime;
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
          // Time mode stores milliseconds, so days come from the value, e.g. 90061001 ms gives 1
          // day, 01:01:01.001.
          timeSpan = TimeSpan.FromMilliseconds((double) this.DurationTime.Value);
          this._day.Value = new int?(timeSpan.Days);
        }
        else
        {
          // TimeOfDay mode stores seconds with no day part; any whole days in the value are
          // dropped from the display, e.g. 90061 s shows as 01:01:01.
          timeSpan = TimeSpan.FromSeconds((double) this.DurationTime.Value);
          this._day.Value = new int?(0);
        }
        // Only the time of day is used; the fixed date just carries hours to milliseconds in the
        // DateTimeUpDown.
        this._time.Value = new DateTime?(new DateTime(1970, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds));
        this._day.ValueChanged += new RoutedPropertyChangedEventHandler<object>(this.OnDayValueChanged);
        this._time.ValueChanged += new RoutedPropertyChangedEventHandler<object>(this.OnTimeValueChanged);
      }
    }

    private void OnTimeValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      this.SetCurrentValue(DurationTimeUpDown.DurationTimeProperty, (object) this.ToDurationTime());
    }

    /// <summary>
    /// Returns null when the time spinner is empty or when the result cannot fit a uint, and the
    /// stored value when the spinners already match it to the second (to the millisecond in Time mode).
    /// </summary>
    private uint? ToDurationTime()
    {
      int num1 = 0;
      int hours1;
      int minutes1;
      int seconds1;
      int milliseconds1;
      int? nullable2 = this._day.Value;
      if (nullable2.HasValue)
      {
        nullable2 = this._day.Value;
        num1 = nullable2.Value;
      }
      DateTime? nullable3 = this._time.Value;
      uint? nullable4;
      if (nullable3.HasValue)
      {
        nullable3 = this._time.Value;
        DateTime dateTime = nullable3.Value;
        hours1 = dateTime.Hour;
        nullable3 = this._time.Value;
        dateTime = nullable3.Value;
        minutes1 = dateTime.Minute;
        nullable3 = this._time.Value;
        dateTime = nullable3.Value;
        seconds1 = dateTime.Second;
        nullable3 = this._time.Value;
        dateTime = nullable3.Value;
        milliseconds1 = dateTime.Millisecond;
      }
      else
      {
        nullable4 = new uint?();
        return nullable4;
      }
      int days = 0;
      int hours2 = 0;
      int minutes2 = 0;
      int seconds2 = 0;
      // Matching whole units (and milliseconds in Time mode) means the spinners just echo the
      // stored value, so the stored value is returned unchanged.
      if (this.GetCurrentValues(ref days, ref hours2, ref minutes2, ref seconds2) && num1 == days && hours1 == hours2 && minutes1 == minutes2 && seconds1 == seconds2 && (this.Type != DurationTimeUpDown.DurationType.Time || (uint) milliseconds1 == this.DurationTime.Value % 1000U))
      {
        return this.DurationTime;
      }
      // Milliseconds are dropped when they would shift the total by a second or more from the
      // stored value.
      if (milliseconds1 > 0)
        milliseconds1 = this.UpdateMilliseconds(num1, hours1, minutes1, seconds1, milliseconds1);
      try
      {
        TimeSpan timeSpan = new TimeSpan(num1, hours1, minutes1, seconds1, milliseconds1);
        // Time mode yields total milliseconds and TimeOfDay total seconds, matching how
        // ApplyDurationTime reads the value back; Convert rounds fractional seconds.
        nullable4 = new uint?(Convert.ToUInt32(Type == DurationTimeUpDown.DurationType.Time ? timeSpan.TotalMilliseconds : timeSpan.TotalSeconds));
      }
      catch
      {
        nullable4 = new uint?();
      }
      return nullable4;
    }

    /// <summary>
    /// Splits the stored value into whole units the same way ApplyDurationTime does; returns false
    /// when there is no value to split.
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
        // Round-trips through an invariant string so a null value fails to parse and counts as no
        // stored value.
        if (!Convert.ToString(this.GetValue(DurationTimeUpDown.DurationTimeProperty), (IFormatProvider) CultureInfo.InvariantCulture).TryParseToUInt32(out current))
          return false;
        TimeSpan timeSpan;
        if (this.Type == DurationTimeUpDown.DurationType.Time)
        {
          timeSpan = TimeSpan.FromMilliseconds((double) current);
          days = timeSpan.Days;
        }
        else
        {
          timeSpan = TimeSpan.FromSeconds((double) current);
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

    private int UpdateMilliseconds(int day, int hour, int minute, int second, int milliseconds)
    {
      uint current;
      if (!Convert.ToString(this.GetValue(DurationTimeUpDown.DurationTimeProperty), (IFormatProvider) CultureInfo.InvariantCulture).TryParseToUInt32(out current))
        return milliseconds;
      TimeSpan timeSpan = new TimeSpan(day, hour, minute, second, milliseconds);
      double totalMilliseconds = timeSpan.TotalMilliseconds;
      try
      {
        // Stored values a second or more away from the spinner total mean a new time was typed, so
        // its milliseconds are zeroed.
        if (Math.Abs(totalMilliseconds - (double) current) >= 1000.0)
          return 0;
      }
      catch (System.OverflowException)
      {
      }
      return milliseconds;
    }

    public enum DurationType
    {
      Time,
      TimeOfDay,
    }
  }
}
