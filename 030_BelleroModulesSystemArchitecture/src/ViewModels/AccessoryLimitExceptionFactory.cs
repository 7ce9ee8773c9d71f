/*
 * Picks a handler that runs an action and turns an exceeded application limit into a message
 * dialog. The factory maps an accessory type to its handler. Only the USB bar code reader has one;
 * any other type throws NotSupportedException. The handler returns true when the action completes,
 * and false after it has shown the dialog.
 */
namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    using System;
    using Bellero.Core;
    using Bellero.Core.ApplicationServices;
    using Bellero.UI.Shared.Common;
    using Domain.Core.AccessoryManagement;
    using Domain.Core.Common;

    internal static class AccessoryLimitExceptionFactory
    {
        public static IAccessoryLimitExceptionHandler CreateApplicationExceptionHandler(IUIServiceProvider uiServiceProvider, AccessoryType accessoryType)
        {
            switch (accessoryType)
            {
                case AccessoryType.UsbBarCodeReader:
                    return new UsbBarCodeReaderLimitExceptionHandler(uiServiceProvider);
                default:
                    throw new NotSupportedException();
            }
        }
    }

    internal class UsbBarCodeReaderLimitExceptionHandler : IAccessoryLimitExceptionHandler
    {
        private readonly IUIServiceProvider _uiServiceProvider;

        public UsbBarCodeReaderLimitExceptionHandler(IUIServiceProvider uiServiceProvider)
        {
            this._uiServiceProvider = uiServiceProvider;
        }

        public async System.Threading.Tasks.Task<bool> HandleApplicationLimitAsync(Func<System.Threading.Tasks.Task> action)
        {
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so the dialog below is
                // shown from the caller's context.
                await action().ConfigureAwait(true);
                return true;
            }
            catch (ApplicationLimitExceededException)
            {
                this.ShowApplicationLimitException();
            }

            return false;
        }

        private void ShowApplicationLimitException()
        {
            // The limit is read from the application limits service each time the dialog is shown.
            // It is passed to the dialog helper with the message key and the localization resource
            // name.
            int applicationLimit = this._uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IApplicationLimits>().UsbBarCodeReader;
            ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(
                this._uiServiceProvider.Resolve<IApplicationService>().MessageDialogService,
                "APPLICATION_LIMIT_USB_BARCODE_READER",
                applicationLimit,
                "Bellero.Project.Localization");
        }
    }
}
