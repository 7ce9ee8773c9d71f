/*
 * Shows messages built from a caption, a title and a MessageType, and returns a nullable bool
 * result. Overloads can add DialogButtons with a default action button, an extra FrameworkElement
 * holding commands, or custom button texts. Every overload ends with an optional detailMessage.
 * The two async overloads return Task<bool?> and cover only the plain form and the
 * extended-command form.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Infrastructure.Defines;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.Infrastructure.Interfaces.Services
{
    public interface IMessageBoxService
    {
        #region Methods

        bool? ShowMessage(string caption, string title, MessageType type, string detailMessage = null);

        bool? ShowMessage(string caption, string title, MessageType type, DialogButtons dialogButtons, DefaultMessageActionButton defaultMessageActionButton, FrameworkElement extendedCommands = null, string detailMessage = null);

        bool? ShowMessage(string caption, string title, MessageType type, FrameworkElement extendedCommand, string detailMessage = null);

        Task<bool?> ShowMessageAsync(string caption, string title, MessageType type, string detailMessage = null);

        Task<bool?> ShowMessageAsync(string caption, string title, MessageType type, FrameworkElement extendedCommand, string detailMessage = null);

        /// <summary>
        /// This is the only overload that takes DialogButtonTexts, and it has no extended-command
        /// element.
        /// </summary>
        bool? ShowMessageWithCustomButtonText(string caption, string title, MessageType type, DialogButtons dialogButtons, DefaultMessageActionButton defaultMessageActionButton, DialogButtonTexts dialogButtonTexts, string detailMessage = null);

        #endregion Methods
    }
}
