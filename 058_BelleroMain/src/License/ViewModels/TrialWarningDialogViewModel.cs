/*
 * Backs a warning dialog. OK stores the user's do-not-show choice in the registry and closes with
 * a true result, while cancel only sets DialogResult to false. DoNotShow and DialogResult raise
 * change notifications through SetProperty. The title, text and sizing are plain properties set
 * once here or by the caller.
 */
using System.Threading.Tasks;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Microsoft.Win32;
using Prism.Commands;
using Bellero.Core.ApplicationServices;
using System.Configuration;

namespace Bellero.Main.License.ViewModels
{
    public class TrialWarningDialogViewModel : DialogViewModelBase
    {
        private bool _doNotShowReminder;
        private bool? _dialogResult;

        public TrialWarningDialogViewModel()
        {
            this.ContentWidthHeight = Bellero.UI.Shared.Defines.SizeToContent.WidthAndHeight.ToString();
            this.DialogTitle = "Warning";

            // The cancel command can always execute.
            this.CancelCommand = new DelegateCommand(this.HandleCancelCommand, () => true);
        }

        public DelegateCommand CancelCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }

        public string ContentWidthHeight { get; set; }

        public bool? DialogResult
        {
            get => this._dialogResult;
            set => this.SetProperty(ref _dialogResult, value);
        }

        public string DialogTitle { get; set; }

        public bool DoNotShow
        {
            get => this._doNotShowReminder;
            set => this.SetProperty(ref _doNotShowReminder, value);
        }

        public string WarningText { get; set; }

        public string DoNotShowMessage { get; set; }

        private void HandleCancelCommand()
        {
            this.DialogResult = false;
        }

        public override Core.ApplicationServices.DialogContext DialogContext { get; protected set; }

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            var versionManager = UIServiceProvider.Instance.Resolve<IVersionManager>();
            // If no version manager resolves, the registry write is skipped but the dialog still
            // closes with a true result.
            if (versionManager != null)
            {
                // Settings "App" and "2" give the key "App 2\03.01\License" below a fixed folder
                // under HKEY_CURRENT_USER\SOFTWARE. A missing setting becomes empty text in the
                // path.
                var registryKeyCompletePath = ConfigurationManager.AppSettings["InstalledAppName"] + " " +
                                                     ConfigurationManager.AppSettings["DisplayAppVersion"];

                // Registry.SetValue creates any missing keys, and the bool value is stored as the
                // string "True" or "False".
                Registry.SetValue(@"HKEY_CURRENT_USER\SOFTWARE\JaldeMex\" + registryKeyCompletePath + @"\" + versionManager.VersionDeterminant +
                                  @"\License", "HideReminder", this._doNotShowReminder);
            }

            // The dialog context is set before DialogResult so it is already in place when the
            // result change is observed.
            this.DialogContext = new Core.ApplicationServices.DialogContext() { DialogResult = true };
            this.DialogResult = true;
            return Task.FromResult(true);
        }
    }
}
