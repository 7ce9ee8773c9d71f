using System;
using System.Windows.Threading;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// A spin box whose typed text goes through a NumericUpDownDelayedUpdateHandler.
    /// </summary>
    public interface INumericControl
    {
        NumericUpDownDelayedUpdateHandler DelayChangeHandler { get; }

        string Text { get; set; }
    }

    /// <summary>
    /// What NumericUpDownDelayedUpdateHandler&lt;T&gt; reads from its spin box: the delay, the
    /// parsing and the inclusive bounds of values of type T.
    /// </summary>
    public interface INumericControl<T> : INumericControl where T : struct, IComparable<T>
    {
        Dispatcher Dispatcher { get; }

        int Delay { get; }

        bool UpdateOnLostFocus { get; }

        string GetTextFromValue();

        bool TryConvertToValue(string text, out T value);

        T GetMinimum();

        T GetMaximum();
    }
}
