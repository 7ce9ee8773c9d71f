/*
 * Extends the toolkit decimal spinner with a delay handler and stricter text handling. The
 * handler's Commit runs on Enter, on each kind of focus loss and before each spin step. Text that
 * fails to parse is replaced by the formatted current Value instead of clearing it. Parsing and
 * formatting share the control's CultureInfo and ParsingNumberStyle, and an unset Minimum or
 * Maximum reads as decimal.MinValue or decimal.MaxValue. The handler reaches the control through
 * INumericControl, whose Dispatcher and Text members are implemented explicitly at the end.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

namespace Bellero.ThemesShared.Controls
{
  // ReSharper disable once PossibleNullReferenceException
  public class DecimalUpDown : Xceed.Wpf.Toolkit.DecimalUpDown, INumericControl<decimal>
  {
    /// <summary>
    /// Gets the delay change handler.
    /// </summary>
    public NumericUpDownDelayedUpdateHandler DelayChangeHandler { get; }

    /// <summary>
    /// Identifies the <see cref="DecimalUpDown.Delay"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty DelayProperty =
      DependencyProperty.Register(
        name: nameof(Delay),
        propertyType: typeof(int),
        ownerType: typeof(DecimalUpDown),
        typeMetadata: new FrameworkPropertyMetadata(
          defaultValue: NumericUpDownDelayedUpdateHandler.DefaultDelay,
          propertyChangedCallback: OnDelayChanged));

    /// <summary>
    /// Gets or sets a value specifying how long (in milliseconds) to wait after the last change before performing the commit operation.
    /// </summary>
    public int Delay
    {
      // Delay changes reach the handler through OnDelayChanged.
      get => (int)GetValue(DelayProperty);

      set => SetValue(DelayProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="DecimalUpDown.UpdateOnLostFocus"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty UpdateOnLostFocusProperty =
      DependencyProperty.Register(
        name: nameof(UpdateOnLostFocus),
        propertyType: typeof(bool),
        ownerType: typeof(DecimalUpDown),
        typeMetadata: new FrameworkPropertyMetadata(false));

    public bool UpdateOnLostFocus
    {
      get => (bool)GetValue(UpdateOnLostFocusProperty);

      set => SetValue(UpdateOnLostFocusProperty, value);
    }

    /// <summary>
    /// <see cref="DecimalUpDown"/> type default initialization.
    /// <para>We need to override the default style key for this control to load the theme style properly.</para>
    /// </summary>
    static DecimalUpDown()
    {
      // A static constructor runs once, before the first instance is created or a static member is
      // used, so the handler's registration for this type comes first. The style key override
      // makes WPF look up the default style keyed by DecimalUpDown rather than by the toolkit base
      // type.
      NumericUpDownDelayedUpdateHandler<decimal>.Register<DecimalUpDown>();

      DefaultStyleKeyProperty.OverrideMetadata(
        typeof(DecimalUpDown),
        new FrameworkPropertyMetadata(typeof(DecimalUpDown)));
    }

    public DecimalUpDown()
    {
      // The handler receives this control as INumericControl<decimal>; the explicit members at the
      // end expose Text and Dispatcher to it.
      DelayChangeHandler = new NumericUpDownDelayedUpdateHandler<decimal>(this);
    }



    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // TextBox is a template part and stays null until a template supplies it, so TextChanged is
      // hooked only when the part is present.
      if (TextBox != null)
      {
        TextBox.TextChanged += TextBox_TextChanged;
      }
    }

    private void TextBox_TextChanged(object sender,
                                     System.Windows.Controls.TextChangedEventArgs e)
    {
      // Acts only when keyboard focus is outside the control, such as text set by a binding or by
      // code; text the user is typing is left alone here.
      if (!IsKeyboardFocusWithin)
      {
        // Unparsable text is overwritten with the formatted Value, so the box does not keep text
        // that disagrees with Value. Valid text is passed to the base sync so that Value follows
        // it.
        if (!DelayChangeHandler.IsValidText(TextBox.Text))
        {
          TextBox.Text = ConvertValueToText();
        }
        else
        {
          SyncTextAndValueProperties(true, TextBox.Text);
        }
      }
    }

    private static void OnDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The callback is static, so the control arrives as a DependencyObject. Casting it to
      // INumericControl reaches its handler, so the new Delay takes effect.
      var c = (INumericControl)d;
      c.DelayChangeHandler.UpdateDelay();
    }


    /// <inheritdoc />
    public override bool CommitInput()
    {
      // Without an applied template there is no text to commit, so nothing changes.
      if (TextBox == null)
      {
        return false;
      }

      // Valid text takes the normal base commit. Invalid text is reverted to the formatted Value
      // with the caret at its end, and false reports that nothing was committed.
      if (DelayChangeHandler.IsValidText(TextBox.Text))
      {
        return base.CommitInput();
      }

      TextBox.Text = ConvertValueToText();
      TextBox.CaretIndex = TextBox.Text.Length;

      return false;
    }



    /// <inheritdoc />
    protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      // The handler commits before the base sees the focus change. The same call is also made from
      // OnLostFocus and OnLostKeyboardFocus.
      DelayChangeHandler.Commit(true);

      base.OnPreviewLostKeyboardFocus(e);
    }

    /// <inheritdoc />
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e == null)
      {
        throw new ArgumentNullException(nameof(e));
      }
      else
      {
        // Enter makes the handler commit before the base processes the key; every other key goes
        // straight to the base.
        if (e.Key == Key.Return)
        {
          DelayChangeHandler.Commit(true);
        }

        base.OnKeyDown(e);
      }
    }

    /// <inheritdoc />
    protected override void OnIncrement()
    {
      // Runs before the base step. It passes false, while Enter and focus loss pass true.
      DelayChangeHandler.Commit(false);

      base.OnIncrement();
    }

    /// <inheritdoc />
    protected override void OnDecrement()
    {
      DelayChangeHandler.Commit(false);

      base.OnDecrement();
    }



    /// <summary>
    /// An unset limit reads as the decimal extreme; for example, a null Minimum gives
    /// decimal.MinValue, so INumericControl callers always get a number.
    /// </summary>
    public decimal GetMinimum() => Minimum ?? decimal.MinValue;

    public decimal GetMaximum() => Maximum ?? decimal.MaxValue;

    public string GetTextFromValue() => ConvertValueToText();

    /// <inheritdoc />
    protected override decimal? ConvertTextToValue(string text)
    {
      // Text that fails to parse yields the current Value rather than null; for example, "abc"
      // with Value 3.5 returns 3.5.
      if (!TryConvertToValue(text, out var value))
      {
        return Value;
      }

      return value;
    }

    /// <inheritdoc />
    protected override string ConvertValueToText()
    {
      // A null Value shows as empty text. FormatString is not applied: the value goes through
      // Convert.ToString with CultureInfo, then its letters are upper-cased.
      if (!Value.HasValue)
      {
        return string.Empty;
      }

      // ReSharper disable once SpecifyACultureInStringConversionExplicitly
      return Convert.ToString(Value.Value, CultureInfo).ToUpperInvariant();
    }

    /// <summary>
    /// Tries to convert to value.
    /// </summary>
    public bool TryConvertToValue(string text,
                                  out decimal value)
    {
      // The catch also covers TryParse throwing, which happens for a NumberStyles value invalid
      // for decimal, such as one including AllowHexSpecifier. That case reports false with value
      // 0.
      try
      {
        return decimal.TryParse(
          s: text,
          style: ParsingNumberStyle,
          provider: CultureInfo,
          result: out value);
      }
      catch
      {
        value = 0m;

        return false;
      }
    }


    /// <inheritdoc />
    protected override void OnLostFocus(RoutedEventArgs e)
    {
      // Logical focus loss commits too, along with the keyboard-focus overrides, and each commit
      // runs before the base handler.
      DelayChangeHandler.Commit(true);

      base.OnLostFocus(e);
    }

    /// <inheritdoc />
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      DelayChangeHandler.Commit(true);

      base.OnLostKeyboardFocus(e);
    }


    #region [protected/private] Members

    /// <inheritdoc />
    protected override decimal? OnCoerceMaximum(decimal? baseValue) => baseValue ?? decimal.MaxValue;

    /// <inheritdoc />
    protected override decimal? OnCoerceMinimum(decimal? baseValue) => baseValue ?? decimal.MinValue;

    /// <summary>
    /// Explicit implementations let the handler use Dispatcher and Text without adding public
    /// members; Text maps straight to the control's Text property.
    /// </summary>
    Dispatcher INumericControl<decimal>.Dispatcher => Dispatcher;
    string INumericControl.Text { get => Text; set => Text = value; }

    #endregion [protected/private] Members
  }
}
