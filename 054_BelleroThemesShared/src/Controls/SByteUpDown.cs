/*
 * Wraps the toolkit's signed-byte spinner so typed text is committed after a typing pause, on
 * Enter, on focus loss, or before a step, rather than on each keystroke. A
 * NumericUpDownDelayedUpdateHandler<SByte> created per instance does the deferring. It relies on
 * this class for parsing, for bounds defaulting to −128..127, and for the value's text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Bellero.Shared.Extensions;
using WPFLocalizeExtension.Engine;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class SByteUpDown : Xceed.Wpf.Toolkit.SByteUpDown, INumericControl<SByte>
	{
		/// <summary>
		/// Milliseconds of typing pause before pending text is committed. OnDelayChanged applies a
		/// new value to a running timer.
		/// </summary>
		public static readonly DependencyProperty DelayProperty = DependencyProperty.Register(nameof(Delay), typeof(Int32), typeof(SByteUpDown), new FrameworkPropertyMetadata(NumericUpDownDelayedUpdateHandler.DefaultDelay, OnDelayChanged));

		public Int32 Delay
		{
			get { return (Int32)GetValue(DelayProperty); }
			set { SetValue(DelayProperty, value); }
		}

		/// <summary>
		/// Spinner value will be changed after focus lost.
		/// </summary>
		public static readonly DependencyProperty UpdateOnLostFocusProperty = DependencyProperty.Register(nameof(UpdateOnLostFocus), typeof(Boolean), typeof(SByteUpDown), new FrameworkPropertyMetadata(false));
		public Boolean UpdateOnLostFocus
		{
			get { return (Boolean)GetValue(UpdateOnLostFocusProperty); }
			set { SetValue(UpdateOnLostFocusProperty, value); }
		}

		static SByteUpDown()
		{
			// Runs once for the type so that every Text change on any instance is coerced through
			// that instance's handler.
			NumericUpDownDelayedUpdateHandler<SByte>.Register<SByteUpDown>();

			DefaultStyleKeyProperty.OverrideMetadata(typeof(SByteUpDown), new FrameworkPropertyMetadata(typeof(SByteUpDown)));
		}

		public SByteUpDown()
		{
			DelayChangeHandler = new NumericUpDownDelayedUpdateHandler<SByte>(this);
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (TextBox != null)
				TextBox.TextChanged += TextBox_TextChanged;
		}

		/// <summary>
		/// Acts only while keyboard focus is elsewhere. Unparsable or out-of-range text, such as
		/// "-5" when Minimum is 0, is replaced by the current value's text. Valid text goes to
		/// SyncTextAndValueProperties.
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
		/// Invalid text is reverted with the caret placed at its end, and false is returned. Only
		/// valid text reaches the base commit.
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
		/// This and both lost-focus overrides commit pending text and update binding sources.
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

			// Enter commits at once instead of waiting for the timer.
			if (e.Key == Key.Return)
				DelayChangeHandler.Commit();

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Commits pending text without pushing bindings before the base steps, so the step uses
		/// the typed number. With "-3" pending, Down starts from -3.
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
		/// A null Minimum counts as −128, which matches OnCoerceMinimum.
		/// </summary>
		public SByte GetMinimum()
		{
			return Minimum ?? SByte.MinValue;
		}

		public SByte GetMaximum()
		{
			return Maximum ?? SByte.MaxValue;
		}

		public string GetTextFromValue()
		{
			return ConvertValueToText();
		}

		/// <summary>
		/// Text outside −128..127, such as "-129", fails to parse here before any range check.
		/// </summary>
		public bool TryConvertToValue(string text, out SByte value)
		{
			return SByte.TryParse(text, ParsingNumberStyle, CultureInfo, out value);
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

		protected override SByte? OnCoerceMaximum(SByte? baseValue)
		{
			return baseValue ?? SByte.MaxValue;
		}

		protected override SByte? OnCoerceMinimum(SByte? baseValue)
		{
			return baseValue ?? SByte.MinValue;
		}

		Dispatcher INumericControl<SByte>.Dispatcher
		{
			get { return Dispatcher; }
		}

		/// <summary>
		/// Handler writes go through base.Text, so they still pass the overridden Text coercion.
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
