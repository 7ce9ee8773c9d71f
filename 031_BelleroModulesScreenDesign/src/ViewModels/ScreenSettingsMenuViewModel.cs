/*
 * Exposes a command that opens the grid settings dialog as a modal window owned by the main window
 * and, when the user confirms, copies the edited settings into the current screen settings. The
 * dialog service is resolved once from the application service when the view model is built, and
 * each command run creates a fresh view and view model.
 */
using System.Windows;
using System.Windows.Input;
using Bellero.Core.Localization;
using Bellero.Core.ApplicationServices;
using Bellero.Core.TabManagement;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.UI.Shared.Common;
using Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels;

public class ScreenSettingsMenuViewModel : ViewModelBase
{
    private readonly IDialogService _dialogService;

	public ICommand ShowScreenSettingsDialogCommand { get; }

	public ScreenSettingsMenuViewModel(IUIServiceProvider uiServiceProvider)
	{
		var applicationService = uiServiceProvider.Resolve<IApplicationService>();
		this._dialogService = applicationService?.DialogService;
		this.ShowScreenSettingsDialogCommand = new DelegateCommand(this.OnShowScreenSettingsDialog);
	}

	private void OnShowScreenSettingsDialog()
	{
		var view = new ScreenSettingsView();
		var viewModel = new ScreenSettingsViewModel();
		var localizedText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "GRID_SETTINGS");

		DialogOptions dialogOptions = new()
		{
			DialogTitle = localizedText,
			ResizeMode = ResizeMode.NoResize,
		};

		var dialogViewInfo = new DialogViewInfo(view, viewModel, dialogOptions);

		var dlgResult = this._dialogService.ShowDialog(dialogViewInfo, Application.Current.MainWindow);

        // Comparing to true means both false and null leave the current settings unchanged.
        if (dlgResult.DialogResult == true)
        {
			ScreenSettings.CopyToCurrentSettings(viewModel.Settings);
        }
	}
}
