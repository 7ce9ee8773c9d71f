/*
 * Subclasses the toolkit date-time spinner so that a failed parse or a failing spin step keeps the
 * current value instead of throwing, and fixes the culture to en-US.
 */
using System;
using System.Globalization;

namespace Bellero.ThemesShared.Controls
{
  // ReSharper disable once PossibleNullReferenceException
  public class DateTimeUpDown : Xceed.Wpf.Toolkit.DateTimeUpDown
  {
    /// <seealso cref="Xceed.Wpf.Toolkit.DateTimeUpDown.ConvertTextToValue"/>
    /// <inheritdoc />
    protected override DateTime? ConvertTextToValue(string text)
    {
      try
      {
        var c = base.ConvertTextToValue(text);
        // A null parse result and an exception from the base parser both fall back to the current
        // Value, so bad text never clears it.
        return c.HasValue ? c : base.Value;
      }
      catch (Exception)
      {
        return base.Value;
      }
    }

    public DateTimeUpDown()
    {
      // Fixing the culture keeps the parsing and formatting of dates independent of the machine's
      // regional settings.
      CultureInfo = CultureInfo.GetCultureInfo("en-US");
    }

    /// <inheritdoc />
    protected override void OnIncrement()
    {
      try
      {
        base.OnIncrement();
      }
      catch
      {
      }
    }

    /// <inheritdoc />
    protected override void OnDecrement()
    {
      try
      {
        base.OnDecrement();
      }
      catch
      {
      }
    }

    public override bool CommitInput()
    {
      if (string.IsNullOrEmpty(Text))
      {
        // With empty text and no Value there is nothing to commit, so it returns false without
        // calling the base.
        if (!Value.HasValue)
        {
          return false;
        }
      }

      return base.CommitInput();
    }
  }
}
