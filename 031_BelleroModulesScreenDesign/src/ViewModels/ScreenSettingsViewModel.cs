/*
 * Dialog view model that edits a copy of the current screen settings, taken at construction, and
 * whose cancel command sets the dialog result to false.
 */
using System.Windows;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Controls;
using Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class ScreenSettingsViewModel : DialogViewModelBase
    {
        public ScreenSettings Settings { get; }

        public DelegateCommand CancelCommand { get; }

        public sealed override DialogContext DialogContext { get; protected set; }

        public ScreenSettingsViewModel()
        {
            Settings = ScreenSettings.CreateCopyFromCurrent();
            DialogContext = new DialogContext();
            // Cancel can always run.
            CancelCommand = new DelegateCommand(OnCancelCommand, () => true);
        }

        private void OnCancelCommand()
        {
            DialogContext.DialogResult = false; 
        }
    }
}
