/*
 * UInt64 delayed up-down whose text base (10, 16 or 8) is chosen by ULongDisplayType. Empty or
 * unparsable text yields null, and parsed values are clipped when ClipValueToMinMax is set.
 * Stepping from an empty value first seeds it from a watermark like "(5)". Decimal display uses
 * the current culture, while hex and octal display go through a long cast.
 */
using System;
using System.Globalization;

namespace Bellero.CommonControls.UpDowns
{
	public class DelayedULongUpDown : DelayedNumericUpDown<ulong>
	{
		#region Fields

		private const string Hex = "Hex";
		private const string Oct = "Oct";

		#endregion //Fields

		#region Properties

		public static readonly System.Windows.DependencyProperty ULongDisplayTypeProperty = System.Windows.DependencyProperty.Register("ULongDisplayType",
			typeof(string),
			typeof(DelayedULongUpDown),
			new System.Windows.PropertyMetadata(null));

		public string ULongDisplayType
		{
			get { return (string)GetValue(ULongDisplayTypeProperty); }
			set { SetValue(ULongDisplayTypeProperty, value); }
		}

		#endregion //Properties

		#region Constructors

		static DelayedULongUpDown()
		{
			UpdateMetadata(typeof (DelayedULongUpDown),
				1ul,
				ulong.MinValue,
				ulong.MaxValue);
		}

		/// <summary>
		/// Default constructor (declaration as per <see cref="CommonNumericUpDown{T}"/>.
		/// </summary>
		public DelayedULongUpDown()
			: base(ulong.Parse, decimal.ToUInt64, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2)
		{ }

		#endregion //Constructors

		#region Overrides of CommonNumericUpDown

		protected override ulong? ConvertTextToValue(string text)
		{
			try
			{
				var result = string.IsNullOrEmpty(text) ? (ulong?)null : Convert.ToUInt64(text, GetIntBase());

				if (ClipValueToMinMax)
					return GetClippedMinMaxValue(result);

				return result;
			}
			catch (OverflowException)
			{
				// Overflow, such as an entry of 17 hex digits, becomes 0 clipped to
				// Minimum/Maximum whatever ClipValueToMinMax says; other failures clear the value.
				return GetClippedMinMaxValue(0);
			}
			catch
			{
				return null;
			}
		}

		protected override string ConvertValueToText()
		{
			if (!Value.HasValue)
				return null;

			var intBase = GetIntBase();
			if (intBase == 10)
				return Convert.ToString(Value.Value, CultureInfo.CurrentCulture).ToUpperInvariant();

			// Convert.ToString has no ulong overload that takes a base, so the bits are
			// reinterpreted as long, whose base-16 and base-8 output is two's complement. For
			// example, ulong.MaxValue becomes -1 and prints as "FFFFFFFFFFFFFFFF", which
			// Convert.ToUInt64 with base 16 reads back as ulong.MaxValue.
			return Convert.ToString(unchecked((long)Value.Value), intBase).ToUpperInvariant();
		}

		protected override ulong DecrementValue(ulong value, ulong increment)
		{
			return value - increment;
		}

		protected override ulong IncrementValue(ulong value, ulong increment)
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
		/// Exact, case-sensitive match: "Hex" gives 16, "Oct" gives 8, and anything else gives 10.
		/// </summary>
		private int GetIntBase()
		{
			if (ULongDisplayType == null)
				return 10;

			switch (ULongDisplayType)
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

			var outValue = 0UL;
			if (UInt64.TryParse(watermarkValue?.Trim('(', ')'), out outValue))
				Value = outValue;
		}

		#endregion //Helpers
	}
}
