/*
 * Gives callers one object for reaching the UI-side services: dialogs, message boxes, progress,
 * clipboard, about box, status notifications, settings and application info. Each property asks
 * the injected provider for its service on first read and keeps the result in a backing field.
 * Later reads return that same instance without going back to the provider. Nothing is resolved in
 * the constructor, so the provider only needs its registrations in place by the time a property is
 * first read.
 */
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.UI.Shared.Common;

namespace Bellero.Main.Services
{
    public class ApplicationService : IApplicationService
    {
        /// <summary>
        /// The only source of the services. It is held for the object's lifetime because each
        /// service is resolved lazily, on the first read of its property.
        /// </summary>
        private readonly IUIServiceProvider _uiServiceProvider;

        private IApplicationInfo _applicationInfo;

        public IApplicationInfo ApplicationInfo
        {
            get
            {
                // The ?? with an assignment caches the result on first read. If Resolve returns
                // null, the field stays null and the next read asks the provider again.
                return this._applicationInfo ?? (this._applicationInfo = this._uiServiceProvider.Resolve<IApplicationInfo>());
            }
        }

        /// <summary>
        /// Backing caches for the properties below; each stays null until its property is first
        /// read.
        /// </summary>
        private IDialogService _dialogService;
        private IMessageDialogService _messageDialogService;
        private IProgressService _progressService;
        private IClipboardService _clipboardService;
        private IAboutBoxService _aboutBoxService;
        private IStatusNotificationService _statusNotificationService;
        private IAppSettings _appSettings;

        public ApplicationService(IUIServiceProvider uiServiceProvider)
        {
            this._uiServiceProvider = uiServiceProvider;
        }

        public IAboutBoxService AboutBoxService
        {
            get
            {
                return this._aboutBoxService ?? (this._aboutBoxService = this._uiServiceProvider.Resolve<IAboutBoxService>());
            }
        }

        public IStatusNotificationService StatusNotificationService
        {
            get
            {
                return this._statusNotificationService ?? (this._statusNotificationService = this._uiServiceProvider.Resolve<IStatusNotificationService>());
            }
        }

        public IClipboardService ClipboardService
        {
            get
            {
                return this._clipboardService ?? (this._clipboardService = this._uiServiceProvider.Resolve<IClipboardService>());
            }
        }

        public IDialogService DialogService
        {
            get
            {
                return this._dialogService ?? (this._dialogService = this._uiServiceProvider.Resolve<IDialogService>());
            }
        }

        public IMessageDialogService MessageDialogService
        {
            get
            {
                return this._messageDialogService ?? (this._messageDialogService = this._uiServiceProvider.Resolve<IMessageDialogService>());
            }
        }

        public IProgressService ProgressService
        {
            get
            {
                return this._progressService ?? (this._progressService = this._uiServiceProvider.Resolve<IProgressService>());
            }
        }

        public IAppSettings AppSettings
        {
            get
            {
                return this._appSettings ?? (this._appSettings = this._uiServiceProvider.Resolve<IAppSettings>());
            }
        }
    }
}
