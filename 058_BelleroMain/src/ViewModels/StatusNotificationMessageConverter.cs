/*
 * Turns a StatusNotificationInfo into display text by looking up its message key in the
 * feedback-zone localisation resource and filling in any parameters.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;

namespace Bellero.Main.ViewModels
{
	public class StatusNotificationMessageConverter : IValueConverter
	{
		/// <inheritdoc />
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is StatusNotificationInfo status))
			{
				return null;
			}

			var result = LocalizationTextProvider.Default.GetLocalizedText(
				"Bellero.FeedbackZone.Localization",
				status.MessageKey);

			// Formatting is applied only when there is at least one parameter, so text without
			// parameters is returned unformatted.
			if (status.MessageParameters?.Length > 0)
			{
				result = string.Format(CultureInfo.CurrentCulture, result, status.MessageParameters);
			}

			return result;
		}

		/// <inheritdoc />
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
