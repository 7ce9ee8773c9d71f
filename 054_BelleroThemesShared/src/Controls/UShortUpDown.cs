/*
 * Extends the Xceed ushort up-down control so that edits go through a
 * NumericUpDownDelayedUpdateHandler that each instance owns. The constructor gives the handler
 * this control, whose INumericControl members expose the bounds, parsing, formatting, text and
 * dispatcher. Losing focus and pressing Return call Commit(true), while the spin buttons call
 * Commit(false) before the base steps the value. Text that fails the handler's IsValidText is
 * replaced with the text of the current Value, both on commit and when the text changes while the
 * control lacks keyboard focus. A null Minimum or Maximum is coerced to 0 or ushort.MaxValue.
 */
using System;
using Xceed.Wpf.Toolkit;

#nullable disable

namespace Bellero.ThemesShared.Controls;

public class UShortUpDown : Xceed.Wpf.Toolkit.UShortUpDown, INumericControl<ushort>, INumericControl
{
    public static readonly System.Windows.DependencyProperty DelayProperty;
    public static readonly System.Windows.DependencyProperty UpdateOnLostFocusProperty;

    public int Delay
    {
        get
        {
            return (int)GetValue(UShortUpDown.DelayProperty);
        }
        set
        {
            SetValue(UShortUpDown.DelayProperty, value);
        }
    }

    public bool UpdateOnLostFocus
    {
        get
        {
            return (bool)GetValue(UShortUpDown.UpdateOnLostFocusProperty);
        }
        set
        {
            SetValue(UShortUpDown.UpdateOnLostFocusProperty, value);
        }
    }

    static UShortUpDown()
    {
        // Delay defaults to the handler's DefaultDelay, and its change callback reaches this
        // instance's handler through INumericControl.
        UShortUpDown.DelayProperty = System.Windows.DependencyProperty.Register(nameof(Delay), typeof(int), typeof(UShortUpDown), new System.Windows.FrameworkPropertyMetadata(NumericUpDownDelayedUpdateHandler.DefaultDelay, new System.Windows.PropertyChangedCallback(UShortUpDown.OnDelayChanged)));
        UShortUpDown.UpdateOnLostFocusProperty = System.Windows.DependencyProperty.Register(nameof(UpdateOnLostFocus), typeof(bool), typeof(UShortUpDown), new System.Windows.FrameworkPropertyMetadata(false));
        NumericUpDownDelayedUpdateHandler<ushort>.Register<UShortUpDown>();
        // Overriding the default style key makes WPF look for a theme style keyed by this subclass
        // rather than the Xceed base type.
        System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UShortUpDown), new System.Windows.FrameworkPropertyMetadata(typeof(UShortUpDown)));
    }

    public UShortUpDown()
    {
        // Created once per instance, with this control passed as its INumericControl<ushort>.
        this.DelayChangeHandler = new NumericUpDownDelayedUpdateHandler<ushort>(this);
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
        // Moves the caret to the end of the restored text, e.g. index 3 after "500".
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

    public ushort GetMinimum()
    {
        ushort? minimum = this.Minimum;
        // An unset Minimum reads as 0, the lowest ushort, which is the same bound OnCoerceMinimum
        // produces.
        return !minimum.HasValue ? (ushort)0 : minimum.GetValueOrDefault();
    }

    public ushort GetMaximum()
    {
        ushort? maximum = this.Maximum;
        return !maximum.HasValue ? ushort.MaxValue : maximum.GetValueOrDefault();
    }

    public string GetTextFromValue()
    {
        return this.ConvertValueToText();
    }

    public bool TryConvertToValue(string text, out ushort value)
    {
        // Uses the control's own ParsingNumberStyle and CultureInfo; e.g. "65536" exceeds
        // ushort.MaxValue (65535), so it returns false.
        return ushort.TryParse(text, this.ParsingNumberStyle, this.CultureInfo, out value);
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

    protected override ushort? OnCoerceMaximum(ushort? baseValue)
    {
        // A null Maximum becomes ushort.MaxValue, so clearing it leaves the top of the range open.
        return new ushort?(baseValue ?? ushort.MaxValue);
    }

    protected override ushort? OnCoerceMinimum(ushort? baseValue)
    {
        return new ushort?(baseValue ?? 0);
    }

    /// <summary>
    /// These explicit members forward to the inherited Dispatcher and Text, so the handler reaches
    /// them through the interfaces.
    /// </summary>
    System.Windows.Threading.Dispatcher INumericControl<ushort>.Dispatcher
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
