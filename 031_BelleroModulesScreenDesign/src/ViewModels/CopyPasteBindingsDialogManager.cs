/*
 * Shows a modal dialog that lists the given variable names and lets the user paste with or without
 * bindings. It pairs the view with a CopyPasteBindingsViewModel and sets dialog options for a
 * non-resizable, content-sized window centred on its owner. The application's dialog service then
 * shows it with the main window as owner.
 */
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.UI.Shared.Common;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// <see cref="CopyPasteBindingsViewModel"/> Show dialog helper
    /// </summary>
    public class CopyPasteBindingsDialogManager
    {
        /// <summary>
        /// Show dialog
        /// </summary>
        public DialogContext ShowDialog(IEnumerable<string> variables)
        {
            var view = new CopyPasteBindingsView();
            // The standard OK and Cancel buttons are hidden because the view model's Cancel, Paste
            // and PasteWithBindings commands take their place.
            var dialogOptions = new DialogOptions()
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", "TITLE_ALERT"),
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                ShowOkButton = false,
                ShowCancelButton = false,
                StartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ResizeMode = System.Windows.ResizeMode.NoResize,
            };
            var dialogViewInfo = new DialogViewInfo(view,
                new CopyPasteBindingsViewModel(variables),
                dialogOptions);

            // Callers read the user's choice from the returned context.
            return UIServiceProvider.Instance.Resolve<IApplicationService>().DialogService.ShowDialog(dialogViewInfo, System.Windows.Application.Current.MainWindow);
        }
    }
}
