/*
 * Shared base for the delayed numeric up-downs. It routes each text change through a Reactive
 * subject throttled by the Delay property, so the base parsing runs only after typing pauses. It
 * also clips a parsed value to Minimum/Maximum with comparison delegates the subclasses supply.
 * The subject is built in the constructor and rebuilt whenever Delay changes, and Dispose releases
 * it.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Xceed.Wpf.Toolkit;

namespace Bellero.CommonControls.UpDowns
{
	public abstract class DelayedNumericUpDown<T> : CommonNumericUpDown<T>, IDisposable where T : struct, IFormattable, IComparable<T>
	{
		#region Properties

		/// <summary>
		/// Because the class is generic, each closed type such as DelayedNumericUpDown&lt;int&gt;
		/// registers its own Delay property, which defaults to 1000 ms.
		/// </summary>
		public static readonly System.Windows.DependencyProperty DelayProperty = System.Windows.DependencyProperty.Register("Delay",
			typeof (int),
			typeof (DelayedNumericUpDown<T>),
			new System.Windows.PropertyMetadata(1000, OnDelayChanged));

		public int Delay
		{
			get { return (int) GetValue(DelayProperty); }
			set { SetValue(DelayProperty, value); }
		}

		#endregion //Properties

		#region Members

		private Func<T, T, bool> _fromGreaterThan;
		private Func<T, T, bool> _fromLowerThan;

		#endregion //Members

		#region Observer

		private Subject<Action> source;

		#endregion //Observer

		#region Constructors

		protected DelayedNumericUpDown(FromText fromText,
			FromDecimal fromDecimal,
			Func<T, T, bool> fromLowerThan,
			Func<T, T, bool> fromGreaterThan)
			: base(fromText, fromDecimal, fromLowerThan, fromGreaterThan)
		{
			InitDelay();
			_fromGreaterThan = fromGreaterThan;
			_fromLowerThan = fromLowerThan;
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

		#region Helpers

		/// <summary>
		/// Maximum is checked before Minimum. With Minimum 0 and Maximum 100, 150 gives 100, -4
		/// gives 0 and 42 stays 42; a null result or a null bound passes through unchanged.
		/// </summary>
		protected Nullable<T> GetClippedMinMaxValue(Nullable<T> result)
		{
			if (IsGreaterThan(result, Maximum))
				return Maximum;

			if (IsLowerThan(result, Minimum))
				return Minimum;

			return result;
		}

		#endregion //Helpers

		#region Overrides of NumericUpDown<T>

		protected override void OnTextChanged(string oldValue, string newValue)
		{
			// Empty text skips the delay: any pending change is replaced and the base handles it at once.
			if (string.IsNullOrEmpty(newValue))
			{
				// The no-op still passes through the throttle, so when it fires after Delay it
				// does nothing instead of replaying an older edit over the cleared text.
				source.OnNext(() => { });
				base.OnTextChanged(oldValue, newValue);
				return;
			}

			source.OnNext(() => base.OnTextChanged(oldValue, newValue));
		}

		#endregion //Overrides of NumericUpDown<T>

		#region Delay Helpers

		private static void OnDelayChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			if (d is DelayedNumericUpDown<T> == false)
				return;

			var control = d as DelayedNumericUpDown<T>;
			control?.InitDelay();
		}

		private void InitDelay()
		{
			source?.Dispose();

			source = new Subject<Action>();
			// Throttle keeps only the latest action once Delay ms pass with no new one, and
			// ObserveOn runs it on the context that is current when this method is called.
			source.Throttle(TimeSpan.FromMilliseconds(Delay)).ObserveOn(SynchronizationContext.Current).Subscribe(textChanged => textChanged());
		}

		#endregion //Delay Helpers

		#region Helpers

		private bool IsGreaterThan(Nullable<T> value1, Nullable<T> value2)
		{
			if (value1 == null || value2 == null)
				return false;

			return _fromGreaterThan(value1.Value, value2.Value);
		}

		private bool IsLowerThan(Nullable<T> value1, Nullable<T> value2)
		{
			if (value1 == null || value2 == null)
				return false;

			return _fromLowerThan(value1.Value, value2.Value);
		}

		#endregion //Helpers
	}
}
