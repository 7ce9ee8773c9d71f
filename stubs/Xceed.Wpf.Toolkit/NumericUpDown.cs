// Stand-in for Xceed.Wpf.Toolkit's numeric up-downs (NumericUpDown<T>, CommonNumericUpDown<T> and the typed
// IntegerUpDown, LongUpDown, ... classes) (outside library, not served by NuGet): a nullable number edited as text
// in the control's culture and format, stepped by Increment and kept within Minimum and Maximum.
using System;
using System.Globalization;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public abstract class NumericUpDown<T> : UpDownBase<T>
    {
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(T), typeof(NumericUpDown<T>), new PropertyMetadata(default(T)));

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register(
            "FormatString", typeof(string), typeof(NumericUpDown<T>), new UIPropertyMetadata(string.Empty, OnFormatStringChanged));

        public static readonly DependencyProperty ParsingNumberStyleProperty = DependencyProperty.Register(
            "ParsingNumberStyle", typeof(NumberStyles), typeof(NumericUpDown<T>), new UIPropertyMetadata(NumberStyles.Any));

        public T Increment
        {
            get => (T)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        public string FormatString
        {
            get => (string)GetValue(FormatStringProperty);
            set => SetValue(FormatStringProperty, value);
        }

        public NumberStyles ParsingNumberStyle
        {
            get => (NumberStyles)GetValue(ParsingNumberStyleProperty);
            set => SetValue(ParsingNumberStyleProperty, value);
        }

        /// <summary>
        /// The text is rebuilt from Value as soon as FormatString changes, even before the control
        /// is initialized; the library's NumericUpDown resyncs only once IsInitialized is true.
        /// </summary>
        private static void OnFormatStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown<T>)d).SyncTextAndValueProperties(false, null);
        }
    }

    public abstract class CommonNumericUpDown<T> : NumericUpDown<T?>
        where T : struct, IFormattable, IComparable<T>
    {
        private readonly FromText fromText;
        private readonly FromDecimal fromDecimal;
        private readonly Func<T, T, bool> fromLowerThan;
        private readonly Func<T, T, bool> fromGreaterThan;

        protected delegate T FromText(string s, NumberStyles style, IFormatProvider provider);

        protected delegate T FromDecimal(decimal d);

        protected CommonNumericUpDown(FromText fromText, FromDecimal fromDecimal, Func<T, T, bool> fromLowerThan, Func<T, T, bool> fromGreaterThan)
        {
            this.fromText = fromText ?? throw new ArgumentNullException(nameof(fromText));
            this.fromDecimal = fromDecimal ?? throw new ArgumentNullException(nameof(fromDecimal));
            this.fromLowerThan = fromLowerThan ?? throw new ArgumentNullException(nameof(fromLowerThan));
            this.fromGreaterThan = fromGreaterThan ?? throw new ArgumentNullException(nameof(fromGreaterThan));
        }

        /// <summary>Gives the up-down type its default Increment, Minimum and Maximum.</summary>
        protected static void UpdateMetadata(Type type, T? increment, T? minValue, T? maxValue)
        {
            DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
            IncrementProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(increment));
            MaximumProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(maxValue));
            MinimumProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(minValue));
        }

        protected abstract T IncrementValue(T value, T increment);

        protected abstract T DecrementValue(T value, T increment);

        protected override void OnIncrement()
        {
            if (Value.HasValue && Increment.HasValue)
            {
                var max = Maximum ?? Value.Value;
                Value = fromGreaterThan(Value.Value, fromDecimal(decimal.Subtract(ToDecimal(max), ToDecimal(Increment.Value))))
                    ? max
                    : CoerceToRange(IncrementValue(Value.Value, Increment.Value));
            }
            else
            {
                Value = DefaultValue ?? Minimum ?? default(T);
            }
        }

        protected override void OnDecrement()
        {
            if (Value.HasValue && Increment.HasValue)
            {
                var min = Minimum ?? Value.Value;
                Value = fromLowerThan(Value.Value, fromDecimal(decimal.Add(ToDecimal(min), ToDecimal(Increment.Value))))
                    ? min
                    : CoerceToRange(DecrementValue(Value.Value, Increment.Value));
            }
            else
            {
                Value = DefaultValue ?? Maximum ?? default(T);
            }
        }

        protected override T? ConvertTextToValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            var culture = CultureInfo ?? CultureInfo.CurrentCulture;
            var trimmed = text.Trim();
            T result;
            if (!string.IsNullOrEmpty(FormatString) && FormatString.StartsWith("P", StringComparison.OrdinalIgnoreCase))
            {
                var percent = decimal.Parse(trimmed.Replace(culture.NumberFormat.PercentSymbol, string.Empty), ParsingNumberStyle, culture);
                result = fromDecimal(percent / 100m);
            }
            else
            {
                result = fromText(trimmed, ParsingNumberStyle, culture);
            }

            if (ClipValueToMinMax)
            {
                return CoerceToRange(result);
            }

            if (IsOutOfRange(result))
            {
                throw new ArgumentException($"Value must be between {Minimum} and {Maximum}.");
            }

            return result;
        }

        protected override string ConvertValueToText()
        {
            return Value?.ToString(FormatString, CultureInfo ?? CultureInfo.CurrentCulture) ?? string.Empty;
        }

        protected override T? OnCoerceValue(T? baseValue)
        {
            return baseValue.HasValue && ClipValueToMinMax ? CoerceToRange(baseValue.Value) : baseValue;
        }

        private bool IsOutOfRange(T value)
        {
            return (Minimum.HasValue && fromLowerThan(value, Minimum.Value)) || (Maximum.HasValue && fromGreaterThan(value, Maximum.Value));
        }

        private T CoerceToRange(T value)
        {
            if (Minimum.HasValue && fromLowerThan(value, Minimum.Value))
            {
                return Minimum.Value;
            }

            if (Maximum.HasValue && fromGreaterThan(value, Maximum.Value))
            {
                return Maximum.Value;
            }

            return value;
        }

        private static decimal ToDecimal(T value)
        {
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) > 0 ? decimal.MaxValue : decimal.MinValue;
            }
        }
    }

    public class IntegerUpDown : CommonNumericUpDown<int>
    {
        static IntegerUpDown() => UpdateMetadata(typeof(IntegerUpDown), 1, int.MinValue, int.MaxValue);

        public IntegerUpDown() : base(int.Parse, decimal.ToInt32, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override int IncrementValue(int value, int increment) => value + increment;

        protected override int DecrementValue(int value, int increment) => value - increment;
    }

    public class UIntegerUpDown : CommonNumericUpDown<uint>
    {
        static UIntegerUpDown() => UpdateMetadata(typeof(UIntegerUpDown), 1u, uint.MinValue, uint.MaxValue);

        public UIntegerUpDown() : base(uint.Parse, decimal.ToUInt32, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override uint IncrementValue(uint value, uint increment) => value + increment;

        protected override uint DecrementValue(uint value, uint increment) => value - increment;
    }

    public class LongUpDown : CommonNumericUpDown<long>
    {
        static LongUpDown() => UpdateMetadata(typeof(LongUpDown), 1L, long.MinValue, long.MaxValue);

        public LongUpDown() : base(long.Parse, decimal.ToInt64, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override long IncrementValue(long value, long increment) => value + increment;

        protected override long DecrementValue(long value, long increment) => value - increment;
    }

    public class ULongUpDown : CommonNumericUpDown<ulong>
    {
        static ULongUpDown() => UpdateMetadata(typeof(ULongUpDown), 1ul, ulong.MinValue, ulong.MaxValue);

        public ULongUpDown() : base(ulong.Parse, decimal.ToUInt64, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override ulong IncrementValue(ulong value, ulong increment) => value + increment;

        protected override ulong DecrementValue(ulong value, ulong increment) => value - increment;
    }

    public class ShortUpDown : CommonNumericUpDown<short>
    {
        static ShortUpDown() => UpdateMetadata(typeof(ShortUpDown), 1, short.MinValue, short.MaxValue);

        public ShortUpDown() : base(short.Parse, decimal.ToInt16, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override short IncrementValue(short value, short increment) => (short)(value + increment);

        protected override short DecrementValue(short value, short increment) => (short)(value - increment);
    }

    public class UShortUpDown : CommonNumericUpDown<ushort>
    {
        static UShortUpDown() => UpdateMetadata(typeof(UShortUpDown), 1, ushort.MinValue, ushort.MaxValue);

        public UShortUpDown() : base(ushort.Parse, decimal.ToUInt16, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override ushort IncrementValue(ushort value, ushort increment) => (ushort)(value + increment);

        protected override ushort DecrementValue(ushort value, ushort increment) => (ushort)(value - increment);
    }

    public class ByteUpDown : CommonNumericUpDown<byte>
    {
        static ByteUpDown() => UpdateMetadata(typeof(ByteUpDown), 1, byte.MinValue, byte.MaxValue);

        public ByteUpDown() : base(byte.Parse, decimal.ToByte, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override byte IncrementValue(byte value, byte increment) => (byte)(value + increment);

        protected override byte DecrementValue(byte value, byte increment) => (byte)(value - increment);
    }

    public class SByteUpDown : CommonNumericUpDown<sbyte>
    {
        static SByteUpDown() => UpdateMetadata(typeof(SByteUpDown), 1, sbyte.MinValue, sbyte.MaxValue);

        public SByteUpDown() : base(sbyte.Parse, decimal.ToSByte, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override sbyte IncrementValue(sbyte value, sbyte increment) => (sbyte)(value + increment);

        protected override sbyte DecrementValue(sbyte value, sbyte increment) => (sbyte)(value - increment);
    }

    public class DecimalUpDown : CommonNumericUpDown<decimal>
    {
        static DecimalUpDown() => UpdateMetadata(typeof(DecimalUpDown), 1m, decimal.MinValue, decimal.MaxValue);

        public DecimalUpDown() : base(decimal.Parse, d => d, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override decimal IncrementValue(decimal value, decimal increment) => value + increment;

        protected override decimal DecrementValue(decimal value, decimal increment) => value - increment;
    }

    public class DoubleUpDown : CommonNumericUpDown<double>
    {
        static DoubleUpDown() => UpdateMetadata(typeof(DoubleUpDown), 1d, double.NegativeInfinity, double.PositiveInfinity);

        public DoubleUpDown() : base(double.Parse, decimal.ToDouble, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override double IncrementValue(double value, double increment) => value + increment;

        protected override double DecrementValue(double value, double increment) => value - increment;
    }

    public class SingleUpDown : CommonNumericUpDown<float>
    {
        static SingleUpDown() => UpdateMetadata(typeof(SingleUpDown), 1f, float.NegativeInfinity, float.PositiveInfinity);

        public SingleUpDown() : base(float.Parse, decimal.ToSingle, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }

        protected override float IncrementValue(float value, float increment) => value + increment;

        protected override float DecrementValue(float value, float increment) => value - increment;
    }
}
