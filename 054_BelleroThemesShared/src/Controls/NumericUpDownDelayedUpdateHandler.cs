/*
 * Declares the contract for a numeric up-down's delayed updates: scheduling the delay, committing
 * (forced by default), coercing entered text and validating it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Bellero.ThemesShared.Controls
{
    public abstract class NumericUpDownDelayedUpdateHandler
    {
        public static readonly int DefaultDelay = 1000;

        public abstract void UpdateDelay();
        public abstract void Commit(bool force = true);
        protected internal abstract object OnCoerceText(string baseValue);
        public abstract bool IsValidText(string text);
    }
}
