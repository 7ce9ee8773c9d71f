/*
 * A date-time picker that forces an invariant-culture rendering for one fixed custom format. It
 * also commits typed text to the bound value when focus leaves or Enter is pressed. Both paths
 * parse Text into Value and then push a dirty Value binding to its source before the base handling
 * runs. An empty Text with no Value is not committed.
 */
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class DateTimePicker : Xceed.Wpf.Toolkit.DateTimePicker
	{
		private const string DateAndTimeCustomFormat = "MM/dd/yyyy hh:mm tt";

		protected override string ConvertValueToText()
		{
			// With this exact FormatString, the text uses invariant month and AM/PM names whatever
			// the current culture is, for example 03/07/2024 02:05 PM.
			if (Value.HasValue && string.Equals(FormatString, DateAndTimeCustomFormat))
			{
				return Value.Value.ToString(DateAndTimeCustomFormat, CultureInfo.InvariantCulture);
			}

			return base.ConvertValueToText();
		}


		protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			// Empty text is refilled from the current Value before the value check; with a null
			// Value the method returns early, and the base focus handling is skipped.
			if (string.IsNullOrEmpty(Text))
			{
				Text = ConvertValueToText();
			}

			if (Value == null)
			{
				return;
			}

			// Text is parsed into Value first, so the binding update below sends the typed value
			// and not the one from before the edit.
			SyncTextAndValueProperties(true, Text);

			var bindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(this, UpDownBase<System.DateTime?>.ValueProperty);
			if (bindingExpression != null && bindingExpression.IsDirty)
			{
				bindingExpression.UpdateSource();
			}

			base.OnPreviewLostKeyboardFocus(e);
		}


		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Other keys, and Enter with no value, go straight to base handling.
			if (e.Key != Key.Return || Value == null)
			{
				base.OnPreviewKeyDown(e);
				return;
			}

			SyncTextAndValueProperties(true, Text);

			var bindingExpression = System.Windows.Data.BindingOperations.GetBindingExpression(this, UpDownBase<System.DateTime?>.ValueProperty);
			if (bindingExpression != null && bindingExpression.IsDirty)
			{
				bindingExpression.UpdateSource();
			}

			base.OnPreviewKeyDown(e);
		}

		/// <summary>
		/// Empty text with no value returns false without calling the base, so nothing is
		/// committed.
		/// </summary>
		public override bool CommitInput()
		{
			if (string.IsNullOrEmpty(Text))
			{
				if (Value == null)
				{
					return false;
				}
			}

			return base.CommitInput();
		}
	}
}
