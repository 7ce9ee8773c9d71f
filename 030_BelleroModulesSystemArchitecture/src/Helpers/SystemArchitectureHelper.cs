namespace Bellero.Modules.SystemArchitecture.Helpers
{
    using System.Globalization;
    using Bellero.Core.ApplicationServices;
    using Bellero.Core.Localization;

    /// <summary>The messages the system architecture editors show when a driver cannot be added as asked.</summary>
    internal static class SystemArchitectureHelper
    {
        private const string LocalizationAssembly = "Bellero.SystemArchitecture.Localization";

        /// <summary>Tells that the project's panel does not run the driver <paramref name="driverName"/>.</summary>
        internal static void ShowDriverNotSupportedMessageDialog(IMessageDialogService messageDialogService, string driverName) =>
            messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = string.Format(CultureInfo.CurrentCulture, Text("DRIVER_NOT_SUPPORTED"), driverName),
                Title = Text("ERROR"),
                Image = MessageDialogImage.Error,
                DialogButtons = MessageDialogButtonGroup.OK,
                DefaultButton = MessageDialogResult.OK
            });

        /// <summary>Tells, with the texts <paramref name="captionKey"/> and <paramref name="titleKey"/>, how a driver can use the panel's additional port.</summary>
        internal static void ShowAdditionalPortNotSupportedMessageDialog(IMessageDialogService messageDialogService, string captionKey, string titleKey) =>
            messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = Text(captionKey),
                Title = Text(titleKey),
                Image = MessageDialogImage.Information,
                DialogButtons = MessageDialogButtonGroup.OK,
                DefaultButton = MessageDialogResult.OK
            });

        private static string Text(string key) => LocalizationTextProvider.Default.GetLocalizedText(LocalizationAssembly, key);
    }
}
