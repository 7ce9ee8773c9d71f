/*
 * Debounces text edits of a numeric up-down. Each OnTextChanged call pushes a deferred action into
 * an Rx Subject, and Throttle releases only the latest one after Delay milliseconds pass with no
 * newer edit. ObserveOn then runs that action on the SynchronizationContext captured when the
 * pipeline was built, where it forwards to the base text handling. Changing Delay rebuilds the
 * pipeline, and Dispose tears it down.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace BRASANO.MiviTia.Controls.UpDowns
{
    public abstract class DelayedNumericUpDown<T> : CommonNumericUpDown<T>, IDisposable
            where T : struct, IFormattable, IComparable<T>
    {
        #region method

        #region public method

        protected DelayedNumericUpDown(FromText fromText, FromDecimal fromDecimal, Func<T, T, bool> fromLowerThan, Func<T, T, bool> fromGreaterThan) : base(fromText, fromDecimal, fromLowerThan, fromGreaterThan)
        {
            // The observer binds to SynchronizationContext.Current at this moment, so the control
            // should be constructed on the thread that is to receive the forwarded edits.
            InitDelay();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Nulling source makes repeated Dispose calls harmless and silences later
            // OnTextChanged calls.
            if (disposing && source != null)
            {
                source.Dispose();
                source = null;
            }
        }
        #endregion

        #region protected method

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            // The lambda captures this call's text pair. Typing 1, 12 and 123 within Delay
            // forwards only the ("12", "123") pair.
            source?.OnNext(() => TextChange(oldValue, newValue));
        }

        protected void TextChange(string oldValue, string newValue)
        {
            // A throttled action firing after Dispose finds source null and is dropped here.
            if (source == null) return;
            // Dispatcher.Invoke runs the base handler synchronously on the control's dispatcher
            // thread.
            Dispatcher.Invoke(() =>
            {
                base.OnTextChanged(oldValue, newValue);
            });
        }

        #endregion

        #region private method

        private static void OnDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DelayedNumericUpDown<T> d2)
            {
                d2.InitDelay();
            }
        }
        private void InitDelay()
        {
            if (source != null)
            {
                source.Dispose();
            }
            source = new Subject<Action>();
            // Delay is read only here, so a new value takes effect only when OnDelayChanged
            // rebuilds the pipeline.
            source.Throttle(TimeSpan.FromMilliseconds(Delay)).ObserveOn(SynchronizationContext.Current).Subscribe(textChanged =>
            {
                textChanged();
            });
        }
        #endregion

        #endregion

        #region field
        /// <summary>
        /// The default of 1000 gives a one-second debounce. OnDelayChanged rebuilds the pipeline on
        /// every change.
        /// </summary>
        public static readonly DependencyProperty DelayProperty = DependencyProperty.Register("Delay", typeof(int), typeof(DelayedNumericUpDown<T>), new PropertyMetadata(1000, OnDelayChanged));
        private Subject<Action> source;

        #endregion

        #region property

        #region public property

        public int Delay
        {
            get
            {
                return (int)GetValue(DelayProperty);
            }
            set
            {
                SetValue(DelayProperty, value);
            }
        }
        #endregion
        #endregion
    }
}
