/*
 * Delays a date-time picker's text handling. Each text change is wrapped as a call to the base
 * handler and pushed into a Reactive subject. The subject throttles by the Delay property and
 * replays only the last call, on the synchronization context captured when the throttle was built.
 * Changing Delay rebuilds the subject, and Dispose releases it.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace Bellero.CommonControls.UpDowns
{
	public class DelayedDateTimeUpDown : DateTimeUpDown, IDisposable
	{
		#region Properties

		/// <summary>
		/// Delay is in milliseconds and defaults to 1000, and each change of it goes through
		/// OnDelayChanged.
		/// </summary>
		public static readonly DependencyProperty DelayProperty = DependencyProperty.Register("Delay",
			typeof (int),
			typeof (DelayedDateTimeUpDown),
			new PropertyMetadata(1000, OnDelayChanged));

		public int Delay
		{
			get { return (int) GetValue(DelayProperty); }
			set { SetValue(DelayProperty, value); }
		}

		#endregion //Properties

		#region Observer

		private Subject<Action> source;

		#endregion //Observer

		#region Constructors

		public DelayedDateTimeUpDown()
			: base()
		{
			InitDelay();
		}

		#endregion //Constructors

		#region Implementation of IDisposable

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose the control
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && source != null)
			{
				source.Dispose();
				source = null;
			}
		}

		#endregion //Implementation of IDisposable

		#region Overrides of DateTimeUpDown

		protected override void OnTextChanged(string oldValue, string newValue)
		{
			// Every change is delayed here, empty text included. With Delay 1000, the edits "1",
			// "12" and "123" typed 300 ms apart reach the base once, about a second after the
			// last, as the pair ("12", "123"); the earlier pairs never run.
			source.OnNext(() => base.OnTextChanged(oldValue, newValue));
		}

		#endregion //Overrides of DateTimeUpDown

		#region Delay Helpers

		private static void OnDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is DelayedDateTimeUpDown == false)
				return;

			var control = d as DelayedDateTimeUpDown;
			control?.InitDelay();
		}

		private void InitDelay()
		{
			if (source != null)
				source.Dispose();

			source = new Subject<Action>();
			source.Throttle(TimeSpan.FromMilliseconds(Delay)).ObserveOn(SynchronizationContext.Current).Subscribe(textChanged => textChanged());
		}

		#endregion //Delay Helpers
	}
}
