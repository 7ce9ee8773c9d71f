using System.Globalization;
using Bellero.Core.Localization;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>Tells the user that an application limit stopped a change.</summary>
    public static class ApplicationLimitMessageHelper
    {
        /// <summary>
        /// Shows the localized text <paramref name="localizationKey"/> of <paramref name="localizationAssembly"/>, its
        /// <c>{0}</c> filled with <paramref name="maxCount"/>.
        /// </summary>
        public static MessageDialogResult ShowApplicationLimitMessageDialog(IMessageDialogService messageDialogService, string localizationKey, int maxCount, string localizationAssembly)
        {
            var format = LocalizationTextProvider.Default.GetLocalizedText(localizationAssembly, localizationKey);
            return messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Message = string.Format(CultureInfo.CurrentCulture, format ?? localizationKey, maxCount),
                Image = MessageDialogImage.Warning,
                DialogButtons = MessageDialogButtonGroup.OK,
            });
        }
    }
}
