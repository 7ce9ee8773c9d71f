/*
 * Extends the Xceed uint up-down control so that edits go through a
 * NumericUpDownDelayedUpdateHandler that each instance owns. The constructor gives the handler
 * this control, whose INumericControl members expose the bounds, parsing, formatting, text and
 * dispatcher. Losing focus and pressing Return call Commit(true), while the spin buttons call
 * Commit(false) before the base steps the value. Text that fails the handler's IsValidText is
 * replaced with the text of the current Value, both on commit and when the text changes while the
 * control lacks keyboard focus. A null Minimum or Maximum is coerced to 0 or uint.MaxValue.
 */
using System;
using Xceed.Wpf.Toolkit;

#nullable disable

namespace Bellero.ThemesShared.Controls;

public class UIntegerUpDown : Xceed.Wpf.Toolkit.UIntegerUpDown, INumericControl<uint>, INumericControl
{
    public static readonly System.Windows.DependencyProperty DelayProperty;
    public static readonly System.Windows.DependencyProperty UpdateOnLostFocusProperty;

    public int Delay
    {
        get
        {
            return (int)GetValue(UIntegerUpDown.DelayProperty);
        }
        set
        {
            SetValue(UIntegerUpDown.DelayProperty, value);
        }
    }

    public bool UpdateOnLostFocus
    {
        get
        {
            return (bool)GetValue(UIntegerUpDown.UpdateOnLostFocusProperty);
        }
        set
        {
            SetValue(UIntegerUpDown.UpdateOnLostFocusProperty, value);
        }
    }

    static UIntegerUpDown()
    {
        // Delay defaults to the handler's DefaultDelay, and its change callback reaches this
        // instance's handler through INumericControl.
        UIntegerUpDown.DelayProperty = System.Windows.DependencyProperty.Register(nameof(Delay), typeof(int), typeof(UIntegerUpDown), new System.Windows.FrameworkPropertyMetadata(NumericUpDownDelayedUpdateHandler.DefaultDelay, new System.Windows.PropertyChangedCallback(UIntegerUpDown.OnDelayChanged)));
        UIntegerUpDown.UpdateOnLostFocusProperty = System.Windows.DependencyProperty.Register(nameof(UpdateOnLostFocus), typeof(bool), typeof(UIntegerUpDown), new System.Windows.FrameworkPropertyMetadata(false));
        NumericUpDownDelayedUpdateHandler<uint>.Register<UIntegerUpDown>();
        // Overriding the default style key makes WPF look for a theme style keyed by this subclass
        // rather than the Xceed base type.
        System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UIntegerUpDown), new System.Windows.FrameworkPropertyMetadata(typeof(UIntegerUpDown)));
    }

    public UIntegerUpDown()
    {
        // Created once per instance, with this control passed as its INumericControl<uint>.
        this.DelayChangeHandler = new NumericUpDownDelayedUpdateHandler<uint>(this);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // TextBox is the template part the base locates; if the template has none, no text
        // monitoring is attached.
        if (this.TextBox != null)
            this.TextBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextBox_TextChanged);
    }

    private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        // While keyboard focus is inside, the user is typing and the text is left alone; only
        // changes made while the control lacks focus are checked.
        if (this.IsKeyboardFocusWithin)
            return;
        // Invalid text is overwritten with the current Value's text, and valid text is pushed into
        // Value.
        if (!this.DelayChangeHandler.IsValidText(this.TextBox.Text))
            this.TextBox.Text = this.ConvertValueToText();
        else
            this.SyncTextAndValueProperties(true, this.TextBox.Text);
    }

    private static void OnDelayChanged(
      System.Windows.DependencyObject d,
      System.Windows.DependencyPropertyChangedEventArgs e)
    {
        ((INumericControl)d).DelayChangeHandler.UpdateDelay();
    }

    public override bool CommitInput()
    {
        // Without a template TextBox there is no input to commit.
        if (this.TextBox == null)
            return false;
        // Valid text uses the base commit; otherwise the text reverts to the current Value and
        // false reports that nothing was committed.
        if (this.DelayChangeHandler.IsValidText(this.TextBox.Text))
            return base.CommitInput();
        this.TextBox.Text = this.ConvertValueToText();
        // Moves the caret to the end of the restored text, e.g. index 2 after "42".
        this.TextBox.CaretIndex = this.TextBox.Text.Length;
        return false;
    }

    protected override void OnPreviewLostKeyboardFocus(
      System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
        // The handler commits before the base processes the focus change.
        this.DelayChangeHandler.Commit(true);
        base.OnPreviewLostKeyboardFocus(e);
    }

    protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
    {
        if (e == null)
            throw new ArgumentNullException(nameof(e));
        // Return commits through the handler first, then the base handles the key.
        if (e.Key == System.Windows.Input.Key.Return)
            this.DelayChangeHandler.Commit(true);
        base.OnKeyDown(e);
    }

    protected override void OnIncrement()
    {
        // Passes false here, unlike the focus and Return paths, which pass true.
        this.DelayChangeHandler.Commit(false);
        base.OnIncrement();
    }

    protected override void OnDecrement()
    {
        this.DelayChangeHandler.Commit(false);
        base.OnDecrement();
    }

    public uint GetMinimum()
    {
        uint? minimum = this.Minimum;
        // An unset Minimum reads as 0, the lowest uint, which is the same bound OnCoerceMinimum
        // produces.
        return !minimum.HasValue ? 0U : minimum.GetValueOrDefault();
    }

    public uint GetMaximum()
    {
        uint? maximum = this.Maximum;
        return !maximum.HasValue ? uint.MaxValue : maximum.GetValueOrDefault();
    }

    public string GetTextFromValue()
    {
        return this.ConvertValueToText();
    }

    public bool TryConvertToValue(string text, out uint value)
    {
        // Uses the control's own ParsingNumberStyle and CultureInfo; e.g. "-1" has no uint value
        // and returns false, as does "4294967296", one past uint.MaxValue.
        return uint.TryParse(text, this.ParsingNumberStyle, this.CultureInfo, out value);
    }

    protected override void OnLostFocus(System.Windows.RoutedEventArgs e)
    {
        this.DelayChangeHandler.Commit(true);
        base.OnLostFocus(e);
    }

    protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
        this.DelayChangeHandler.Commit(true);
        base.OnLostKeyboardFocus(e);
    }

    /// <summary>
    /// Typed as the non-generic handler so that OnDelayChanged can reach it through
    /// INumericControl.
    /// </summary>
    public NumericUpDownDelayedUpdateHandler DelayChangeHandler { get; }

    protected override System.UInt32? OnCoerceMaximum(uint? baseValue)
    {
        // A null Maximum becomes uint.MaxValue, so clearing it leaves the top of the range open.
        return new uint?(baseValue ?? uint.MaxValue);
    }

    protected override System.UInt32? OnCoerceMinimum(uint? baseValue)
    {
        return new uint?(baseValue ?? 0U);
    }

    /// <summary>
    /// These explicit members forward to the inherited Dispatcher and Text, so the handler reaches
    /// them through the interfaces.
    /// </summary>
    System.Windows.Threading.Dispatcher INumericControl<uint>.Dispatcher
    {
        get
        {
            return this.Dispatcher;
        }
    }

    string INumericControl.Text
    {
        get
        {
            return this.Text;
        }
        set
        {
            this.Text = value;
        }
    }
}
