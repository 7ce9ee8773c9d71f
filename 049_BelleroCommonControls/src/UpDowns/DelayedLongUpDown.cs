/*
 * Int64 delayed up-down whose text base (10, 16 or 8) is chosen by LongDisplayType. Unlike the
 * Int32 and double variants, empty or unparsable text yields null instead of keeping the current
 * Value. Parsed values are clipped when ClipValueToMinMax is set and shown in upper case. Stepping
 * from an empty value first seeds it from a watermark like "(5)".
 */
using System;
using System.Windows;

namespace Bellero.CommonControls.UpDowns
{
	public class DelayedLongUpDown : DelayedNumericUpDown<long>
	{
		#region Fields

		private const string Hex = "Hex";
		private const string Oct = "Oct";

		#endregion //Fields

		#region Properties

		public static readonly DependencyProperty LongDisplayTypeProperty = DependencyProperty.Register("LongDisplayType",
			typeof(string),
			typeof(DelayedLongUpDown),
			new PropertyMetadata(null));

		public string LongDisplayType
		{
			get { return (string)GetValue(LongDisplayTypeProperty); }
			set { SetValue(LongDisplayTypeProperty, value); }
		}

		#endregion //Properties

		#region Constructors

		static DelayedLongUpDown()
		{
			UpdateMetadata(typeof(DelayedLongUpDown),
				1,
				long.MinValue,
				long.MaxValue);
		}

		/// <summary>
		/// Default constructor (declaration as per <see cref="CommonNumericUpDown{T}"/>.
		/// </summary>
		public DelayedLongUpDown()
			: base(long.Parse, decimal.ToInt64, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2)
		{ }

		#endregion //Constructors

		#region Overrides of CommonNumericUpDown

		protected override long? ConvertTextToValue(string text)
		{
			try
			{
				// Empty text clears the value; with LongDisplayType "Oct", "17" parses to 15.
				var result = string.IsNullOrEmpty(text) ? (long?)null : Convert.ToInt64(text, GetIntBase());

				if (ClipValueToMinMax)
					return GetClippedMinMaxValue(result);

				return result;
			}
			catch (OverflowException)
			{
				// Overflow, such as a 20-digit decimal entry, gives 0 clipped to Minimum/Maximum
				// whatever ClipValueToMinMax says; other failures clear the value.
				return GetClippedMinMaxValue(0);
			}
			catch
			{
				return null;
			}
		}

		protected override string ConvertValueToText()
		{
			return !Value.HasValue ? null : Convert.ToString(Value.Value, GetIntBase()).ToUpperInvariant();
		}

		protected override long DecrementValue(long value, long increment)
		{
			return value - increment;
		}

		protected override long IncrementValue(long value, long increment)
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

		/// <summary>
		/// Exact, case-sensitive match: "Hex" gives 16, "Oct" gives 8, and anything else, null
		/// included, gives 10.
		/// </summary>
		private int GetIntBase()
		{
			if (LongDisplayType == null)
				return 10;

			switch (LongDisplayType)
			{
				case Hex:
					return 16;
				case Oct:
					return 8;
				default:
					return 10;
			}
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

			var outValue = 0L;
			// A parenthesised long watermark such as "(-3)" seeds Value -3 before the base step
			// runs.
			if (long.TryParse(watermarkValue?.Trim('(', ')'), out outValue))
				Value = outValue;
		}

		#endregion //Helpers
	}
}
