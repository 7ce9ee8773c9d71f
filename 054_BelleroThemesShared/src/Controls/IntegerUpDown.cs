/*
 * Integer spinner that adds decimal, hexadecimal or octal display to the delayed commit provided
 * by NumericUpDownDelayedUpdateHandler<Int32>. FormatType selects the radix in GetBase.
 * ConvertValueToText and TryConvertToValue both use GetBase, so the handler's validation and the
 * base control's text conversion agree on one base. A step raises PreviewIncrement or
 * PreviewDecrement, then commits any pending text, then lets the base change the value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Bellero.Shared.Extensions;
using WPFLocalizeExtension.Engine;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class IntegerUpDown : Xceed.Wpf.Toolkit.IntegerUpDown, INumericControl<int>
	{
		private const Int32 DecimalBase = 10;
		private const Int32 HexBase = 16;
		private const Int32 OctBase = 8;

		/// <summary>
		/// Milliseconds of typing pause before pending text is committed. A change is passed to a
		/// running timer through OnDelayChanged.
		/// </summary>
		public static readonly DependencyProperty DelayProperty = DependencyProperty.Register(nameof(Delay), typeof(Int32), typeof(IntegerUpDown), new FrameworkPropertyMetadata(NumericUpDownDelayedUpdateHandler.DefaultDelay, OnDelayChanged));

		public Int32 Delay
		{
			get { return (Int32)GetValue(DelayProperty); }
			set { SetValue(DelayProperty, value); }
		}

		/// <summary>
		/// These are direct events, so only handlers on this control receive them. They are raised
		/// before pending text is committed, so handlers still see the previous Value.
		/// </summary>
		public static readonly RoutedEvent PreviewIncrementEvent = EventManager.RegisterRoutedEvent(nameof(PreviewIncrement), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(IntegerUpDown));
		public static readonly RoutedEvent PreviewDecrementEvent = EventManager.RegisterRoutedEvent(nameof(PreviewDecrement), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(IntegerUpDown));

		public event RoutedEventHandler PreviewIncrement
		{
			add { AddHandler(PreviewIncrementEvent, value); }
			remove { RemoveHandler(PreviewIncrementEvent, value); }
		}

		public event RoutedEventHandler PreviewDecrement
		{
			add { AddHandler(PreviewDecrementEvent, value); }
			remove { RemoveHandler(PreviewDecrementEvent, value); }
		}

		/// <summary>
		/// Spinner value will be changed after focus lost.
		/// </summary>
		public static readonly DependencyProperty UpdateOnLostFocusProperty = DependencyProperty.Register(nameof(UpdateOnLostFocus), typeof(Boolean), typeof(IntegerUpDown), new FrameworkPropertyMetadata(false));
		public Boolean UpdateOnLostFocus
		{
			get { return (Boolean)GetValue(UpdateOnLostFocusProperty); }
			set { SetValue(UpdateOnLostFocusProperty, value); }
		}

		/// <summary>
		/// Changing the format re-renders the current value in the new radix through
		/// OnFormatTypeChanged.
		/// </summary>
		public static readonly DependencyProperty FormatTypeProperty = DependencyProperty.Register(nameof(FormatType), typeof(NumericFormatType), typeof(IntegerUpDown), new PropertyMetadata(NumericFormatType.Decimal, OnFormatTypeChanged));
		public NumericFormatType FormatType
		{
			get { return (NumericFormatType)GetValue(FormatTypeProperty); }
			set { SetValue(FormatTypeProperty, value); }
		}

		static IntegerUpDown()
		{
			// Runs before any instance exists, so every Text change is coerced through the
			// instance's handler.
			NumericUpDownDelayedUpdateHandler<Int32>.Register<IntegerUpDown>();

			DefaultStyleKeyProperty.OverrideMetadata(typeof(IntegerUpDown), new FrameworkPropertyMetadata(typeof(IntegerUpDown)));
		}

		public IntegerUpDown()
		{
			DelayChangeHandler = new NumericUpDownDelayedUpdateHandler<Int32>(this);

			// Binds CultureInfo to the localization culture, the same one-way binding the
			// handler's constructor sets. Decimal parsing therefore follows the active language.
			SetBinding(CultureInfoProperty, new Binding("Culture") { Source = LocalizeDictionary.Instance, Mode = BindingMode.OneWay });
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (TextBox != null)
				TextBox.TextChanged += TextBox_TextChanged;
		}

		/// <summary>
		/// Acts only while keyboard focus is elsewhere. Invalid or out-of-range text is replaced by
		/// the current value's text; valid text is handed to SyncTextAndValueProperties.
		/// </summary>
		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!IsKeyboardFocusWithin)
			{
				if (!DelayChangeHandler.IsValidText(TextBox.Text))
				{
					TextBox.Text = ConvertValueToText();
					return;
				}

				SyncTextAndValueProperties(true, TextBox.Text);
			}
		}

		private static void OnDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((INumericControl)d).DelayChangeHandler.UpdateDelay();
		}

		/// <summary>
		/// Invalid text is reverted to the value's text with the caret at the end, and false is
		/// returned. Otherwise the base commit runs.
		/// </summary>
		public override bool CommitInput()
		{
			if (TextBox == null)
				return false;

			if (!DelayChangeHandler.IsValidText(TextBox.Text))
			{
				TextBox.Text = ConvertValueToText();
				TextBox.CaretIndex = TextBox.Text.Length;
				return false;
			}

			return base.CommitInput();
		}

		/// <summary>
		/// Setting Value to null and then back forces a value change even though the number is the
		/// same, so the text is regenerated. For example, 255 shows as "FF" after a switch to Hex.
		/// SetCurrentValue leaves any binding on Value in place.
		/// </summary>
		private static void OnFormatTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var spinner = (IntegerUpDown)d;
			var currentValue = spinner.Value;
			spinner.SetCurrentValue(UpDownBase<Int32?>.ValueProperty, null);
			spinner.SetCurrentValue(UpDownBase<Int32?>.ValueProperty, currentValue);
		}

		protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			DelayChangeHandler.Commit();
			base.OnPreviewLostKeyboardFocus(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException(nameof(e));

			if (e.Key == Key.Return)
				DelayChangeHandler.Commit();

			base.OnKeyDown(e);
		}

		/// <summary>
		/// The order matters. PreviewIncrement handlers run first. Pending text then becomes the
		/// value without updating binding sources. Finally the base steps from that value.
		/// </summary>
		protected override void OnIncrement()
		{
			RaisePreviewIncrement();
			DelayChangeHandler.Commit(false);
			base.OnIncrement();
		}

		protected override void OnDecrement()
		{
			RaisePreviewDecrement();
			DelayChangeHandler.Commit(false);
			base.OnDecrement();
		}

		/// <summary>
		/// A null Minimum means Int32.MinValue, which matches OnCoerceMinimum.
		/// </summary>
		public int GetMinimum()
		{
			return Minimum ?? Int32.MinValue;
		}

		public int GetMaximum()
		{
			return Maximum ?? Int32.MaxValue;
		}

		public string GetTextFromValue()
		{
			return ConvertValueToText();
		}

		/// <summary>
		/// Unparsable text keeps the current Value instead of failing. For example, "1G" in Hex
		/// returns whatever Value already held.
		/// </summary>
		protected override Int32? ConvertTextToValue(String text)
		{
			Int32 value;
			if (TryConvertToValue(text, out value))
				return value;
			return Value;
		}

		/// <summary>
		/// Produces uppercase digits in the chosen radix. Convert.ToString writes negative numbers
		/// in two's complement for hex and octal, so -1 in Hex is "FFFFFFFF", which Convert.ToInt32
		/// reads back as -1.
		/// </summary>
		protected override String ConvertValueToText()
		{
			if (Value.HasValue == false)
				return String.Empty;
			else
				return Convert.ToString(Value.Value, GetBase()).ToUpperInvariant();
		}

		/// <summary>
		/// Decimal text uses culture-aware TryParse with the control's number style. Hex and octal
		/// go through Convert.ToInt32; any exception it throws for bad digits or overflow is caught
		/// and reported as false with value 0.
		/// </summary>
		public bool TryConvertToValue(string text, out int value)
		{
			Int32 numBase = GetBase();
			try
			{
				if (numBase == DecimalBase)
					return Int32.TryParse(text, ParsingNumberStyle, CultureInfo, out value);
				else
				{
					// Null or empty text is rejected up front, so it never counts as zero.
					if (String.IsNullOrEmpty(text))
					{
						value = 0;
						return false;
					}
					value = Convert.ToInt32(text, numBase);
					return true;
				}
			}
			catch
			{
				value = 0;
				return false;
			}
		}

		/// <summary>
		/// Any FormatType other than Octal or Hex, Decimal included, uses base 10.
		/// </summary>
		private Int32 GetBase()
		{
			switch (FormatType)
			{
				case NumericFormatType.Octal:
					return OctBase;
				case NumericFormatType.Hex:
					return HexBase;
				default:
					return DecimalBase;
			}
		}

		/// <summary>
		/// Both lost-focus overrides commit pending text and push bindings to their sources.
		/// </summary>
		protected override void OnLostFocus(RoutedEventArgs e)
		{
			DelayChangeHandler.Commit();
			base.OnLostFocus(e);
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			DelayChangeHandler.Commit();
			base.OnLostKeyboardFocus(e);
		}

		public NumericUpDownDelayedUpdateHandler DelayChangeHandler { get; }

		/// <summary>
		/// Null bounds are coerced to the full Int32 range, matching GetMinimum and GetMaximum.
		/// </summary>
		protected override Int32? OnCoerceMaximum(Int32? baseValue)
		{
			return baseValue ?? Int32.MaxValue;
		}

		protected override Int32? OnCoerceMinimum(Int32? baseValue)
		{
			return baseValue ?? Int32.MinValue;
		}

		private void RaisePreviewIncrement()
		{
			var args = new RoutedEventArgs { RoutedEvent = PreviewIncrementEvent };
			RaiseEvent(args);
		}

		private void RaisePreviewDecrement()
		{
			var args = new RoutedEventArgs { RoutedEvent = PreviewDecrementEvent };
			RaiseEvent(args);
		}

		Dispatcher INumericControl<Int32>.Dispatcher
		{
			get { return Dispatcher; }
		}

		String INumericControl.Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
	}
}
