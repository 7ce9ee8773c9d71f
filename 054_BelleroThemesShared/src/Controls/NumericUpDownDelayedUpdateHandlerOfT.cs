/*
 * Debounces typed text for a numeric spinner. The Text coerce callback keeps Text at the current
 * value's text and stores what was typed; a DispatcherTimer commits the stored text once typing
 * pauses for Delay milliseconds. Commit writes the stored text back through the control's Text
 * with two flags raised so that coercion lets it through, one of them a private field of the
 * toolkit base reached by reflection. When forced, Commit also pushes bindings to their sources.
 * UpdateOnLostFocus turns the whole mechanism off.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using Bellero.Shared.Extensions;
using WPFLocalizeExtension.Engine;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class NumericUpDownDelayedUpdateHandler<T> : NumericUpDownDelayedUpdateHandler where T : struct, IComparable<T>
	{
		private readonly INumericControl<T> _control;
		private DispatcherTimer _timer;

		private String _delayedText;
		private Boolean _isTextChangedFromDelayedCall;

		private FieldInfo _isTextChangedFromUiField;

		public NumericUpDownDelayedUpdateHandler(INumericControl<T> control)
		{
			_control = control;
			BindingOperations.SetBinding(control.Cast<DependencyObject>(), InputBase.CultureInfoProperty, new Binding("Culture") { Source = LocalizeDictionary.Instance, Mode = BindingMode.OneWay });
		}

		public static void Register<TControl>()
		{
			// The callback forwards each coerced Text to that instance's DelayChangeHandler.
			InputBase.TextProperty.OverrideMetadata(typeof(TControl), new FrameworkPropertyMetadata(null, (d, baseValue) => ((INumericControl<T>)d).DelayChangeHandler.OnCoerceText((String)baseValue)));
		}

		protected internal override Object OnCoerceText(String baseValue)
		{
			if (_control.UpdateOnLostFocus)
				return baseValue;

			// Text set by Commit itself, or text the base's private field does not flag as typed,
			// passes through unchanged. Only typed text is deferred.
			if (_isTextChangedFromDelayedCall || !GetIsTextChangedFromUiFlag())
				return baseValue;

			SetTextDelayed(baseValue);

			// With Value 5 and "57" typed, Text stays "5" while "57" waits for the timer.
			return _control.GetTextFromValue();
		}

		public override void UpdateDelay()
		{
			if (_control.UpdateOnLostFocus)
				return;

			if (_timer != null)
				_timer.Interval = TimeSpan.FromMilliseconds(_control.Delay);
		}

		private void SetTextDelayed(String text)
		{
			// The timer restarts on each typed change, so only the last text within the delay is
			// committed. Removing Tick first keeps a single subscription.
			CancelSetTextDelayed();

			if (_timer == null)
				_timer = new DispatcherTimer(DispatcherPriority.ContextIdle, _control.Dispatcher);

			_delayedText = text;

			_timer.Interval = TimeSpan.FromMilliseconds(_control.Delay);
			_timer.Tick += OnTimerTick;
			_timer.Start();
		}

		private void CancelSetTextDelayed()
		{
			if (_timer == null)
				return;

			_timer.Stop();
			_timer.Tick -= OnTimerTick;
		}

		private void OnTimerTick(Object sender, EventArgs e)
		{
			Commit();
		}

		public override void Commit(bool force = true)
		{
			if (_control.UpdateOnLostFocus)
				return;

			CancelSetTextDelayed();
			try
			{
				// With both flags raised, OnCoerceText passes the stored text straight through
				// instead of deferring it again. The finally block clears them even if setting
				// Text throws.
				SetIsTextChangedFromUiFlag(true);
				_isTextChangedFromDelayedCall = true;

				// A null stored text, meaning nothing was typed since the last commit, fails
				// validation. Commit then only stops the timer.
				if (IsValidText(_delayedText))
				{
					_control.Text = _delayedText;

					if (force && _control is DependencyObject dependencyObject)
						BindingOperations.GetSourceUpdatingBindings(dependencyObject).ForEach(binding => binding.UpdateSource());
				}
			}
			finally
			{
				_delayedText = null;
				_isTextChangedFromDelayedCall = false;

				SetIsTextChangedFromUiFlag(false);
			}
		}

		public override bool IsValidText(String text)
		{
			T newValue;
			if (!_control.TryConvertToValue(text, out newValue))
				return false;

			var minimum = _control.GetMinimum();
			var maximum = _control.GetMaximum();

			// Bounds are inclusive. With Minimum 10 and Maximum 20, "20" passes and "21" fails.
			return minimum.CompareTo(newValue) <= 0 && maximum.CompareTo(newValue) >= 0;
		}

		private void SetIsTextChangedFromUiFlag(Boolean isChangedFromUi)
		{
			var prop = GetIsTextChangedFromUiField();
			prop.SetValue(_control, isChangedFromUi);
		}

		private Boolean GetIsTextChangedFromUiFlag()
		{
			var value = GetIsTextChangedFromUiField().GetValue(_control);
			return value is Boolean && (Boolean)value;
		}

		public FieldInfo GetIsTextChangedFromUiField()
		{
			if (_isTextChangedFromUiField != null)
				return _isTextChangedFromUiField;

			// Looked up once by name on the control's runtime type and then cached. A control
			// without the field gets NotSupportedException.
			_isTextChangedFromUiField = _control.GetType().GetField("_isTextChangedFromUI", BindingFlags.Instance | BindingFlags.NonPublic);

			if (_isTextChangedFromUiField == null)
				throw new NotSupportedException("Control is not supported.");

			return _isTextChangedFromUiField;
		}
	}
}
