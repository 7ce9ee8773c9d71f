/*
 * Wraps the toolkit's byte spinner so that typed text reaches Value only after a pause in typing,
 * on Enter, on focus loss, or just before a step. All of that is delegated to the
 * NumericUpDownDelayedUpdateHandler<Byte> built in the constructor. The handler calls back through
 * INumericControl<Byte> for parsing, bounds and text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Bellero.Shared.Extensions;
using WPFLocalizeExtension.Engine;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class ByteUpDown : Xceed.Wpf.Toolkit.ByteUpDown, INumericControl<Byte>
	{
		/// <summary>
		/// Milliseconds of typing pause before pending text is committed. A change reaches an
		/// already running timer through OnDelayChanged.
		/// </summary>
		public static readonly DependencyProperty DelayProperty = DependencyProperty.Register(nameof(Delay), typeof(Int32), typeof(ByteUpDown), new FrameworkPropertyMetadata(NumericUpDownDelayedUpdateHandler.DefaultDelay, OnDelayChanged));

		public Int32 Delay
		{
			get { return (Int32)GetValue(DelayProperty); }
			set { SetValue(DelayProperty, value); }
		}

		/// <summary>
		/// Spinner value will be changed after focus lost.
		/// </summary>
		public static readonly DependencyProperty UpdateOnLostFocusProperty = DependencyProperty.Register(nameof(UpdateOnLostFocus), typeof(Boolean), typeof(ByteUpDown), new FrameworkPropertyMetadata(false));
		public Boolean UpdateOnLostFocus
		{
			get { return (Boolean)GetValue(UpdateOnLostFocusProperty); }
			set { SetValue(UpdateOnLostFocusProperty, value); }
		}

		static ByteUpDown()
		{
			// Runs once per type, before any instance exists. It overrides Text metadata so that
			// every Text change is coerced through the instance's handler.
			NumericUpDownDelayedUpdateHandler<Byte>.Register<ByteUpDown>();

			DefaultStyleKeyProperty.OverrideMetadata(typeof(ByteUpDown), new FrameworkPropertyMetadata(typeof(ByteUpDown)));
		}

		public ByteUpDown()
		{
			DelayChangeHandler = new NumericUpDownDelayedUpdateHandler<Byte>(this);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (TextBox != null)
				TextBox.TextChanged += TextBox_TextChanged;
		}

		/// <summary>
		/// Acts only while keyboard focus is elsewhere. Text that fails to parse or is out of range
		/// is replaced by the current value's text; for example, "300" does not parse as a byte, so
		/// the old value's text returns.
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
		/// Rejects invalid text before the base commits it. It restores the value's text, puts the
		/// caret at the end and returns false.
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
		/// This and both lost-focus overrides commit pending text and push bindings to their
		/// sources. With nothing pending, Commit only stops the timer.
		/// </summary>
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
		/// Pending text is committed first, without updating binding sources, so the step starts
		/// from the typed number. With "12" pending, Up steps from 12 rather than from the older
		/// value.
		/// </summary>
		protected override void OnIncrement()
		{
			DelayChangeHandler.Commit(false);
			base.OnIncrement();
		}

		protected override void OnDecrement()
		{
			DelayChangeHandler.Commit(false);
			base.OnDecrement();
		}

		/// <summary>
		/// A null Minimum counts as 0, which matches OnCoerceMinimum, so the handler's range check
		/// always has a lower bound.
		/// </summary>
		public Byte GetMinimum()
		{
			return Minimum ?? 0;
		}

		public Byte GetMaximum()
		{
			return Maximum ?? Byte.MaxValue;
		}

		public string GetTextFromValue()
		{
			return ConvertValueToText();
		}

		/// <summary>
		/// Uses the control's number style and culture. Text outside 0–255 fails here, before any
		/// range check.
		/// </summary>
		public bool TryConvertToValue(string text, out Byte value)
		{
			return Byte.TryParse(text, ParsingNumberStyle, CultureInfo, out value);
		}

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

		protected override Byte? OnCoerceMaximum(Byte? baseValue)
		{
			return baseValue ?? Byte.MaxValue;
		}

		protected override Byte? OnCoerceMinimum(Byte? baseValue)
		{
			return baseValue ?? 0;
		}

		Dispatcher INumericControl<Byte>.Dispatcher
		{
			get { return Dispatcher; }
		}

		/// <summary>
		/// Handler writes go through base.Text, so they pass through the overridden Text coercion.
		/// </summary>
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
