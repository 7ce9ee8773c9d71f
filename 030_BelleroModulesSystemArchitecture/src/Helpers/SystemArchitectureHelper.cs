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

        /// <summary>Tells that the changed transfer type takes effect on the next transfer.</summary>
        internal static void ShowTransferTypeMessage(IMessageDialogService messageDialogService) =>
            ShowMainInformation(messageDialogService, "MSG_TRANSFER_CHNAGE", MessageDialogButtonGroup.OK);

        /// <summary>Asks the user to confirm that the hardware configuration is turned off.</summary>
        internal static void ShowHardwareConfigMessage(IMessageDialogService messageDialogService) =>
            ShowMainInformation(messageDialogService, "MSG_DISABLE_HARDWARECONFIG", MessageDialogButtonGroup.OkCancel);

        /// <summary>Asks the user to confirm that the runtime data is not kept.</summary>
        internal static void ShowKeepRuntimeDataConfirmationDialog(IMessageDialogService messageDialogService) =>
            messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = Text("TXT_Keep_Runtime_Data_Confirmation_Message"),
                Title = MainText("MSG_INFO_TITLE"),
                Image = MessageDialogImage.Information,
                DialogButtons = MessageDialogButtonGroup.OkCancel,
                DefaultButton = MessageDialogResult.OK
            });

        /// <summary>Tells what turning on the Ethernet download needs.</summary>
        internal static void ShowEthernetMessage(IMessageDialogService messageDialogService) =>
            ShowMainInformation(messageDialogService, "MSG_ENABLE_ETHERNET", MessageDialogButtonGroup.OK);

        private static void ShowMainInformation(IMessageDialogService messageDialogService, string captionKey, MessageDialogButtonGroup buttons) =>
            messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = MainText(captionKey),
                Title = MainText("MSG_INFO_TITLE"),
                Image = MessageDialogImage.Information,
                DialogButtons = buttons,
                DefaultButton = MessageDialogResult.OK
            });

        private static string MainText(string key) => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", key);

        private static string Text(string key) => LocalizationTextProvider.Default.GetLocalizedText(LocalizationAssembly, key);
    }
}
