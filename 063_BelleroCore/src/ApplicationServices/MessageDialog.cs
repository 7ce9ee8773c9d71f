using System.Windows;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>The buttons of a message dialog; callers write the OK group either way.</summary>
    public enum MessageDialogButtonGroup
    {
        OK,
        Ok = OK,
        OkCancel,
        YesNo,
        YesNoCancel,
        NoAndYes
    }

    public enum MessageDialogImage
    {
        None,
        Information,
        Question,
        Warning,
        Error,
        Stop,
        Certificate,
        ErrorImport,
        Questionmark = Question
    }

    /// <summary>The button that closed a message dialog; callers write OK either way.</summary>
    public enum MessageDialogResult
    {
        None,
        OK,
        Ok = OK,
        Cancel,
        Yes,
        No
    }

    /// <summary>What a message dialog shows: its title, caption, message, buttons and image.</summary>
    public class MessageDialogInfo
    {
        public string Title { get; set; }

        public string Caption { get; set; }

        public string Message { get; set; }

        public MessageDialogButtonGroup DialogButtons { get; set; } = MessageDialogButtonGroup.OK;

        public MessageDialogImage Image { get; set; } = MessageDialogImage.None;

        public MessageDialogResult DefaultButton { get; set; } = MessageDialogResult.None;

        /// <summary>A message dialog whose message and title are the localized texts of the given keys.</summary>
        public static MessageDialogInfo CreateWithLocalization(string messageKey, string titleKey, MessageDialogImage image, MessageDialogButtonGroup dialogButtons, string localizationAssembly) =>
            new MessageDialogInfo
            {
                Message = Localization.LocalizationTextProvider.Default.GetLocalizedText(localizationAssembly, messageKey),
                Title = Localization.LocalizationTextProvider.Default.GetLocalizedText(localizationAssembly, titleKey),
                Image = image,
                DialogButtons = dialogButtons
            };

        public static MessageDialogInfo Create(string message, string title, MessageDialogResult defaultButton, MessageDialogButtonGroup dialogButtons, MessageDialogImage image) =>
            new MessageDialogInfo { Message = message, Title = title, DefaultButton = defaultButton, DialogButtons = dialogButtons, Image = image };
    }

    /// <summary>How a message dialog is placed.</summary>
    public class MessageDialogOptions
    {
        public WindowStartupLocation StartupLocation { get; set; } = WindowStartupLocation.CenterOwner;

        /// <summary>A control shown beside the dialog's buttons (a help button, for instance).</summary>
        public object ExtendedCommands { get; set; }
    }

    public interface IMessageDialogService
    {
        MessageDialogResult ShowMessageDialog(MessageDialogInfo messageDialogInfo, MessageDialogOptions messageDialogOptions = null, Window ownerWindow = null);
    }

    public static class MessageDialogHelper
    {
        /// <summary>OK and Yes give true, No gives false, Cancel and a closed dialog give null.</summary>
        public static bool? GetConvertedMessageDialogResult(MessageDialogResult result)
        {
            switch (result)
            {
                case MessageDialogResult.OK:
                case MessageDialogResult.Yes:
                    return true;
                case MessageDialogResult.No:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>Asks the user to confirm a delete (the main localization's confirmation texts); the delete goes ahead on Yes.</summary>
        public static TabManagement.OperationContext ShowDeleteConfirmationDialog(IMessageDialogService messageDialogService) =>
            ShowDeleteConfirmationDialog(messageDialogService, "MSG_CONFIRMATION_LABEL", "MSG_DELETE_LABEL", "Bellero.Main.Localization");

        /// <summary>Asks the user to confirm a delete with the texts <paramref name="titleKey"/> and <paramref name="captionKey"/> of <paramref name="localizationAssembly"/>.</summary>
        public static TabManagement.OperationContext ShowDeleteConfirmationDialog(this IMessageDialogService messageDialogService, string titleKey, string captionKey, string localizationAssembly)
        {
            var result = messageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Caption = LocalizationTextProvider.Default.GetLocalizedText(localizationAssembly, captionKey),
                Title = LocalizationTextProvider.Default.GetLocalizedText(localizationAssembly, titleKey),
                Image = MessageDialogImage.Question,
                DialogButtons = MessageDialogButtonGroup.YesNo,
                DefaultButton = MessageDialogResult.Yes
            });
            return new TabManagement.OperationContext { CanExecute = result == MessageDialogResult.Yes };
        }

        /// <summary>Shows <paramref name="message"/> with an OK button and <paramref name="image"/>.</summary>
        public static void ShowErrorMessageDialog(IMessageDialogService messageDialogService, string message, MessageDialogImage image) =>
            messageDialogService.ShowMessageDialog(new MessageDialogInfo { Message = message, Image = image, DialogButtons = MessageDialogButtonGroup.OK });

        /// <summary>Shows <paramref name="message"/> with an OK button and the error image.</summary>
        public static void ShowErrorMessageDialog(IMessageDialogService messageDialogService, string message) =>
            ShowErrorMessageDialog(messageDialogService, message, MessageDialogImage.Error);
    }
}
