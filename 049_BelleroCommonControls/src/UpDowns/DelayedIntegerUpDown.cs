/*
 * Int32 delayed up-down that shows and accepts its value in base 10, 16 or 8, picked by
 * DisplayType. Text is converted with that base and clipped to Minimum/Maximum when
 * ClipValueToMinMax is set, then written back in upper case. Stepping from an empty value first
 * seeds it from a numeric watermark. Delay and clipping come from DelayedNumericUpDown.
 */
using System;
using System.Windows;

namespace Bellero.CommonControls.UpDowns
{
	public class DelayedIntegerUpDown : DelayedNumericUpDown<int>
	{
		#region Fields

		private const string Hex = "Hex";
		private const string Oct = "Oct";

		#endregion //Fields

		#region Properties

		public static readonly DependencyProperty DisplayTypeProperty = DependencyProperty.Register("DisplayType",
			typeof (string),
			typeof (DelayedIntegerUpDown),
			new PropertyMetadata(null));

		public string DisplayType
		{
			get { return (string) GetValue(DisplayTypeProperty); }
			set { SetValue(DisplayTypeProperty, value); }
		}

		#endregion //Properties

		#region Constructors

		static DelayedIntegerUpDown()
		{
			UpdateMetadata(typeof (DelayedIntegerUpDown),
				1,
				int.MinValue,
				int.MaxValue);
		}

		/// <summary>
		/// Default constructor (declaration as per <see cref="CommonNumericUpDown{T}"/>.
		/// </summary>
		public DelayedIntegerUpDown()
			: base(int.Parse, decimal.ToInt32, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2)
		{ }

		#endregion //Constructors

		#region Overrides of CommonNumericUpDown

		protected override int? ConvertTextToValue(string text)
		{
			try
			{
				// Empty text keeps the current Value. With DisplayType "Hex", "ff" parses to 255
				// and "FFFFFFFF" to -1, because base 16 reads the two's-complement bits, and -1 is
				// written back as "FFFFFFFF".
				var result = string.IsNullOrEmpty(text) ? Value : Convert.ToInt32(text, GetIntBase());

				if (ClipValueToMinMax)
					return GetClippedMinMaxValue(result);

				return result;
			}
			catch (OverflowException)
			{
				// An overflowing entry becomes 0 clipped to Minimum/Maximum regardless of
				// ClipValueToMinMax; any other failure keeps the current Value.
				return GetClippedMinMaxValue(0);
			}
			catch
			{
				return Value;
			}
		}

		protected override string ConvertValueToText()
		{
			return !Value.HasValue ? null : Convert.ToString(Value.Value, GetIntBase()).ToUpperInvariant();
		}

		protected override int DecrementValue(int value, int increment)
		{
			return value - increment;
		}

		protected override int IncrementValue(int value, int increment)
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
		/// Matching is exact and case-sensitive: "Hex" gives 16, "Oct" gives 8, and null, "hex" or
		/// any other text gives 10.
		/// </summary>
		private int GetIntBase()
		{
			if (DisplayType == null)
				return 10;

			switch (DisplayType)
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

			var outValue = 0;
			if (Int32.TryParse(watermarkValue?.Trim('(', ')'), out outValue))
				Value = outValue;
		}

		#endregion //Helpers
	}
}
