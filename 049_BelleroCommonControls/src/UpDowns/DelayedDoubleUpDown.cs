/*
 * Double-valued delayed up-down. Text is parsed with the current culture and clipped to
 * Minimum/Maximum when ClipValueToMinMax is set. The value is shown as current-culture text in
 * upper case. Stepping from an empty value first seeds it from a numeric watermark such as "(5)".
 * Throttling and clipping come from DelayedNumericUpDown.
 */
using System;
using System.Globalization;

namespace Bellero.CommonControls.UpDowns
{
	public class DelayedDoubleUpDown : DelayedNumericUpDown<double>
	{
		#region Properties

		public static readonly System.Windows.DependencyProperty DisplayTypeProperty = System.Windows.DependencyProperty.Register("DisplayType",
			typeof (string),
			typeof (DelayedDoubleUpDown),
			new System.Windows.PropertyMetadata(null));

		public string DisplayType
		{
			get { return (string) GetValue(DisplayTypeProperty); }
			set { SetValue(DisplayTypeProperty, value); }
		}

		#endregion //Properties

		#region Constructors

		static DelayedDoubleUpDown()
		{
			UpdateMetadata(typeof (DelayedDoubleUpDown),
				1.0,
				double.MinValue,
				double.MaxValue);
		}

		/// <summary>
		/// Default constructor (declaration as per <see cref="CommonNumericUpDown{T}"/>.
		/// </summary>
		public DelayedDoubleUpDown()
			: base(double.Parse, decimal.ToDouble, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2)
		{ }

		#endregion //Constructors

		#region Overrides of CommonNumericUpDown

		protected override double? ConvertTextToValue(string text)
		{
			try
			{
				// Empty text keeps the current Value rather than clearing it; a current-culture
				// entry such as "1e3" parses to 1000.
				var result = string.IsNullOrEmpty(text) ? Value : Convert.ToDouble(text, CultureInfo.CurrentCulture);

				if (ClipValueToMinMax)
					return GetClippedMinMaxValue(result);

				return result;
			}
			catch (OverflowException)
			{
				// An overflowing entry becomes 0 clipped to Minimum/Maximum, even when
				// ClipValueToMinMax is off, so with Minimum 5 it turns into 5; any other parse
				// failure keeps the current Value.
				return GetClippedMinMaxValue(0.0);
			}
			catch
			{
				return Value;
			}
		}

		protected override string ConvertValueToText()
		{
			return !Value.HasValue ? null : Convert.ToString(Value.Value, CultureInfo.CurrentCulture).ToUpperInvariant();
		}

		protected override double DecrementValue(double value, double increment)
		{
			return value - increment;
		}

		protected override double IncrementValue(double value, double increment)
		{
			return value + increment;
		}

		#endregion

		#region Helpers

		protected override void OnDecrement()
		{
			SetDefaultValueWhenUpDown();
			base.OnDecrement();
		}

		protected override void OnIncrement()
		{
			SetDefaultValueWhenUpDown();
			base.OnIncrement();
		}

		private void SetDefaultValueWhenUpDown()
		{
			if (Value != null)
				return;

			if (Watermark is string == false)
				return;

			var watermarkValue = Watermark as string;
			if (string.IsNullOrEmpty(watermarkValue))
				return;

			var outValue = 0;
			// Only whole numbers seed the value: "(5)" trims to "5" and sets Value to 5 before the
			// base step runs, while "(2.5)" fails Int32 parsing and leaves Value null.
			if (Int32.TryParse(watermarkValue?.Trim('(', ')'), out outValue))
				Value = outValue;
		}

		#endregion //Helpers
	}
}
