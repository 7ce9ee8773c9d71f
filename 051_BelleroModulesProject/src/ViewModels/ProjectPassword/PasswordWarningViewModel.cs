/*
 * Backs an alert dialog that shows a localized password save warning with a single OK action and a
 * DontShow option.
 */
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.Modules.Project.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    public class PasswordWarningViewModel : BindableBase, IDialogViewModel
    {
        public PasswordWarningViewModel(ILocalizationFactory localizationFactory)
        {
            OkCommand = new DelegateCommand(OkInteraction);
            // Left null, so the dialog offers no cancel action and OK is its only command.
            CancelCommand = null;
            DialogTitle = localizationFactory.GetLocalizedValue<string>($"{Localization.ProjectLocalizationAssembly}{ViewConstants.TileAlert}");
            _message = localizationFactory.GetLocalizedValue<string>($"{Localization.ProjectLocalizationAssembly}{Localization.PasswordSaveWarning}");
        }

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; } = null!;

        private bool? _dialogResult;
        public bool? DialogResult
        {
            get => _dialogResult;
            set => SetProperty(ref _dialogResult, value);
        }

        public string DialogTitle { get; set; }
        private bool _dontShow;
        /// <summary>
        /// Set through binding; this class only stores the value and raises change notification,
        /// and never reads it itself.
        /// </summary>
        public bool DontShow
        {
            get => _dontShow;
            set => SetProperty(ref _dontShow, value);
        }

        public DelegateCommand LoadCommand { get; set; }

        private string _message;
        public string Message => _message;

        public DelegateCommand OkCommand { get; set; }

        private void OkInteraction()
        {
            // OK always succeeds, with no validation step.
            DialogResult = true;
        }
    }
}
