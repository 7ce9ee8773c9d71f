/*
 * Turns a MessageDialogInfo into one WPF MessageBox call and maps the pressed button back to a
 * MessageDialogResult. ShowMessageDialog builds the text, picks an owner and translates the
 * buttons, image and default button through the private mappers below. FromResult then maps the
 * box's answer back. No state is kept between calls.
 */
using System.Windows;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>
    /// Shows message dialogs as WPF message boxes: the caption and the message make the text, the title the window title.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        public MessageDialogResult ShowMessageDialog(MessageDialogInfo messageDialogInfo, MessageDialogOptions messageDialogOptions = null, Window ownerWindow = null)
        {
            // Caption and Message are joined with a blank line between them, so "Delete?" and
            // "Item A" give "Delete?\n\nItem A". When only one of them is set it stands alone, and
            // when Message is empty the caption is used even if it is null too.
            var messageText = string.IsNullOrEmpty(messageDialogInfo.Message)
                ? messageDialogInfo.Caption
                : string.IsNullOrEmpty(messageDialogInfo.Caption) ? messageDialogInfo.Message : messageDialogInfo.Caption + "\n\n" + messageDialogInfo.Message;
            var owner = ownerWindow ?? Application.Current?.MainWindow;
            var buttons = ToButtons(messageDialogInfo.DialogButtons);
            var image = ToImage(messageDialogInfo.Image);
            var defaultResult = ToResult(messageDialogInfo.DefaultButton);
            // An owner is used only once it is loaded. Before the main window has opened, or with
            // no Application at all, the box is shown without an owner.
            var result = owner != null && owner.IsLoaded
                ? MessageBox.Show(owner, messageText, messageDialogInfo.Title, buttons, image, defaultResult)
                : MessageBox.Show(messageText, messageDialogInfo.Title, buttons, image, defaultResult);
            return FromResult(result);
        }

        /// <summary>
        /// NoAndYes gives the same Yes/No box as YesNo, so the order it names is not kept. OK and
        /// any unlisted value give a box with only OK.
        /// </summary>
        private static MessageBoxButton ToButtons(MessageDialogButtonGroup buttons)
        {
            switch (buttons)
            {
                case MessageDialogButtonGroup.OkCancel:
                    return MessageBoxButton.OKCancel;
                case MessageDialogButtonGroup.YesNo:
                case MessageDialogButtonGroup.NoAndYes:
                    return MessageBoxButton.YesNo;
                case MessageDialogButtonGroup.YesNoCancel:
                    return MessageBoxButton.YesNoCancel;
                default:
                    return MessageBoxButton.OK;
            }
        }

        /// <summary>
        /// Certificate, ErrorImport and None show no icon. In WPF, Error and Stop share one value
        /// and show the same icon.
        /// </summary>
        private static MessageBoxImage ToImage(MessageDialogImage image)
        {
            switch (image)
            {
                case MessageDialogImage.Information:
                    return MessageBoxImage.Information;
                case MessageDialogImage.Question:
                    return MessageBoxImage.Question;
                case MessageDialogImage.Warning:
                    return MessageBoxImage.Warning;
                case MessageDialogImage.Error:
                    return MessageBoxImage.Error;
                case MessageDialogImage.Stop:
                    return MessageBoxImage.Stop;
                default:
                    return MessageBoxImage.None;
            }
        }

        /// <summary>
        /// None passes through as MessageBoxResult.None, which leaves the box to choose its own
        /// default button.
        /// </summary>
        private static MessageBoxResult ToResult(MessageDialogResult result)
        {
            switch (result)
            {
                case MessageDialogResult.OK:
                    return MessageBoxResult.OK;
                case MessageDialogResult.Cancel:
                    return MessageBoxResult.Cancel;
                case MessageDialogResult.Yes:
                    return MessageBoxResult.Yes;
                case MessageDialogResult.No:
                    return MessageBoxResult.No;
                default:
                    return MessageBoxResult.None;
            }
        }

        /// <summary>
        /// Any answer other than the four buttons comes back as None, which MessageDialogHelper
        /// turns into null.
        /// </summary>
        private static MessageDialogResult FromResult(MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.OK:
                    return MessageDialogResult.OK;
                case MessageBoxResult.Cancel:
                    return MessageDialogResult.Cancel;
                case MessageBoxResult.Yes:
                    return MessageDialogResult.Yes;
                case MessageBoxResult.No:
                    return MessageDialogResult.No;
                default:
                    return MessageDialogResult.None;
            }
        }
    }
}
