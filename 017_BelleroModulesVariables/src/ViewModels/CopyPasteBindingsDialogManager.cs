/*
 * Shows a modal, non-resizable dialog that hosts CopyPasteBindingsView with a
 * CopyPasteBindingsViewModel built from the given variable names. The view, view model and window
 * options are packed into a DialogViewInfo. That bundle goes to the dialog service of the resolved
 * application service, owned by the main window.
 */
using Bellero.Core.ApplicationServices;
using Bellero.Modules.Variables.Views;
using Bellero.UI.Shared.Common;
using System.Collections.Generic;
using System.Windows;
using Bellero.Core.Localization;

namespace Bellero.Modules.Variables.ViewModels
{
    public class CopyPasteBindingsDialogManager
    {
        public DialogContext ShowDialog(IEnumerable<string> variables)
        {
            var content = new CopyPasteBindingsView();

            // Both standard buttons are hidden, so the dialog offers no OK or Cancel of its own,
            // and the localized alert text is used as the title.
            var dialogOptions = new DialogOptions
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", "TITLE_ALERT"),
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowOkButton = false,
                ShowCancelButton = false,
                StartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize
            };

            // The variables sequence goes straight to the view model constructor.
            var dialogViewInfo = new DialogViewInfo(content, new CopyPasteBindingsViewModel(variables), dialogOptions);
            // Create modal window.
            return UIServiceProvider.Instance.Resolve<IApplicationService>().DialogService.ShowDialog(dialogViewInfo, Application.Current.MainWindow);
        }
    }
}
