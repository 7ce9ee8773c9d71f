/*
 * Runs a password dialog whose OK and Cancel commands only set DialogResult, then reacts to a
 * SymbolLinkCreate event by adding the link through the symbol link service with the entered
 * password. The dialog must be closed with OK before that event arrives, since the event handler
 * checks DialogResult. While the link is added on a background task, an indeterminate progress bar
 * is shown, and ImportSymbolLinkProgressValueEvent messages switch it to determinate values. The
 * progressBarViewModel field is shared between CreateLink and the progress handler.
 */
namespace Bellero.Modules.Variables.ViewModels
{
	using System;
	using System.Threading.Tasks;
	using Bellero.DomainLayer.Interface.Services.SymbolLink;
	using Bellero.Infrastructure;
	using Bellero.Infrastructure.Constants;
	using Bellero.Infrastructure.Defines;
	using Bellero.Infrastructure.Dialogs;
	using Bellero.Infrastructure.Events;
	using Bellero.Infrastructure.Interfaces;
	using Bellero.Infrastructure.Interfaces.Services;
	using Bellero.Infrastructure.ProgressBar;
	using Bellero.SharedInterfaces.Interfaces;
	using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Mvvm;
	using Microsoft.Practices.Prism.PubSubEvents;
	using Microsoft.Practices.Unity;
	using System.Globalization;
	using WPFLocalizeExtension.Extensions;
	
	public class SymbolPasswordViewModel : BindableBase, IDialogViewModel, IDefaultWindow
	{
		private readonly IUnityContainer _container;
		private readonly IEventAggregator _eventAggregator;
		private readonly ISymbolLinkService _resService;
		private bool? _dialogResult;
		private IDialogService _dialogService;
		private string _password;
		private ILocalizationFactory localizationFactory;
		private IProgressService progressService;
		private ProgressBarViewModel progressBarViewModel;

		public DelegateCommand CancelCommand { get; set; }

		public bool? DialogResult
		{
			get
			{
				return _dialogResult;
			}

			set
			{
				_dialogResult = value;
				OnPropertyChanged("DialogResult");
			}
		}

		public string DialogTitle { get; set; }

		public DelegateCommand OkCommand { get; set; }

		/// <summary>
		/// A null service throws at once; the two ?. resolves below still run after container has
		/// already been dereferenced for the dialog service.
		/// </summary>
		public SymbolPasswordViewModel(IUnityContainer container, ISymbolLinkService service, IEventAggregator eventAggregatorInstance)
		{
			if (service == null)
			{
				throw new ArgumentNullException();
			}

			_resService = service;

			_eventAggregator = eventAggregatorInstance;

			_container = container;

			_dialogService = container.Resolve<IDialogService>();

			progressService = _container?.Resolve<IProgressService>();

			localizationFactory = _container?.Resolve<ILocalizationFactory>();

			ContentWidthHeight =
				SizeToContent.WidthAndHeight.ToString();
			DialogTitle = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + "SYMBOL_PASSWORD", null, null);

			OkCommand = new DelegateCommand(HandleOkCommand);
			CancelCommand = new DelegateCommand(HandleCancelCommand);

			// Both handlers stay subscribed for the life of this instance, so each later
			// SymbolLinkCreate event goes through the DialogResult check again.
			_eventAggregator.GetEvent<SymbolLinkCreate>()?.Subscribe(linkInfo => { this.CreateLink(linkInfo); });
			_eventAggregator?.GetEvent<ImportSymbolLinkProgressValueEvent>().Subscribe(ImportSymbolLinkProgressUpdated);
		}

		private async void CreateLink(SymbolLinkFileInformation linkInfo)
		{
			var progressStr = localizationFactory?.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + "TXT_VARIABLE_IMPORT_PROGRESS_TITLE");

			// Only true proceeds; false from Cancel or null from an unclosed dialog ignores the
			// event entirely.
			if (DialogResult == true)
			{
				ShowProgressBar(progressStr, null, true);

				try
				{
					// AddLink runs off the calling thread, and Password is read when the task
					// runs, not when the event arrived.
					await Task.Run(() =>
					{
						_resService.AddLink(linkInfo.FileName, linkInfo.SelectedEquipment.Name, linkInfo.SelectedFileType, Password);
					});
				}
				catch (Exception)
				{
					// On failure the bar is hidden but no events are published and Password keeps
					// its value.
					CloseProgressBar();
					return;
				}

				// Both notifications are sent only after AddLink returns; an exception from it
				// skips them and the password reset.
				_eventAggregator.GetEvent<SymbolChangedEvent>().Publish(new VariableUniverseItem(null, null, VariableUniverseItems.RootSymbolFolder));

				_eventAggregator.GetEvent<SymbolLinkImportedEvent>().Publish(null);

				Password = string.Empty;

				CloseProgressBar();
			}
		}

		public DelegateCommand CloseCommand { get; set; }

		public string ContentWidthHeight { get; set; }

		public DelegateCommand LoadCommand { get; set; }

		public string Password
		{
			get
			{
				return _password;
			}

			set
			{
				_password = value;
				OnPropertyChanged("Password");
			}
		}

		private void HandleCancelCommand()
		{
			DialogResult = false;
		}

		private void ImportSymbolLinkProgressUpdated(object obj)
		{
			// Progress messages that arrive before the first ShowProgressBar call are dropped,
			// because the field is still null.
			if (progressBarViewModel == null)
			{
				return;
			}

			// The payload is converted with the invariant culture, so a string "42" becomes 42
			// whatever the UI culture is.
			var args = Convert.ToInt32(obj, CultureInfo.InvariantCulture);

			// For example, a value of 0 or -5 sets the import message text, and UpdateProgress
			// then receives that same value.
			if (args <= 0)
			{
				var progressMessageStr = localizationFactory?.GetLocalizedValue<string>(
					Infrastructure.Constants.Localization.VariableLocalizationAssembly + "TXT_SYMBOL_IMPORT_PROGRESS_MESSAGE");
				progressBarViewModel.Message = progressMessageStr;
			}

			// The first update turns the indeterminate bar that CreateLink opened into a
			// determinate one.
			progressBarViewModel.IsIndeterminate = false;

			progressBarViewModel.UpdateProgress(new ProgressBarParameter
			{
				Value = args
			});
		}

		private void HandleOkCommand()
		{
			DialogResult = true;
		}

		private void ShowProgressBar(string title, string message, bool isIndeterminate = false, bool showInstantly = false)
		{
			var progressBarParameter = CreateProgressBarParameter(title, message, isIndeterminate);

			// The field is never cleared, so progress messages after CloseProgressBar still update
			// this instance.
			progressBarViewModel = ProgressBarViewModel.GetInstance(_dialogService, _eventAggregator);

			progressBarViewModel.ProgressBarParameter = progressBarParameter;

			progressBarViewModel.ShowProgressBar(showInstantly);
		}

		private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
		{
			// The bar starts at 0 and closed, and its cancel button is hidden, so the import
			// offers no cancellation from the bar.
			var progressBarParams = new ProgressBarParameter
			{
				IsIndeterminate = isIndeterminate,
				IsOpen = false,
				Title = title, 
				Value = 0,
				IsValueTextVisible = true,
				Message = message,
				IsCancelVisible = System.Windows.Visibility.Hidden
			};

			return progressBarParams;
		}

		private void CloseProgressBar()
		{
			// Does nothing if ShowProgressBar was never called.
			progressBarViewModel?.HideProgressBar();
		}
	}
}
