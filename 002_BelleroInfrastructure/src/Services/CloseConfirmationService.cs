/*
 * Shows a standard message box built from the four settable properties and maps the user's answer
 * onto the application's own confirmation result.
 */
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Utilities;
using System.Windows;

namespace Bellero.Infrastructure.Services
{
    public class CloseConfirmationService : ICloseConfirmationService
    {
        public MessageBoxButton Buttons { get; set; }
        public string Caption { get; set; }
        public MessageBoxImage Images { get; set; }
        public string Text { get; set; }

        [CoverageExclude]
        public ConfirmationDialogReturnValue ConfirmationDialogRequest()
        {
            // Text, caption, buttons and image should all be set before this call. The box is
            // modal, so the call blocks until the user answers.
            MessageBoxResult result = MessageBox.Show(Text, Caption, Buttons, Images);

            if (result == MessageBoxResult.Cancel)
                return ConfirmationDialogReturnValue.Cancel;
            if (result == MessageBoxResult.Yes)
                return ConfirmationDialogReturnValue.Yes;
            if (result == MessageBoxResult.None)
                return ConfirmationDialogReturnValue.None;
            if (result == MessageBoxResult.OK)
                return ConfirmationDialogReturnValue.Okay;
            // No is the only MessageBoxResult not handled above, so it is the only result that
            // reaches this line.
            return ConfirmationDialogReturnValue.No;
        }
    }
}
