/*
 * Supplies the fixed pieces of the local variable duplicate wizard and the checks run before it
 * opens. It holds the dialog settings, the list of page views and the default duplicate count. It
 * builds the shared wizard context, fetching server limits before the context initializes. Two
 * guard methods show an error dialog and return true when the selection is too large or, after the
 * user agrees, when it already has validation errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.ValidationSystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    internal static class DuplicateHelper
    {
        #region Constants

        /// <summary>
        /// Starting value placed in NumberOfDuplicates of each new context.
        /// </summary>
        private const int DefaultDuplicateCount = 5;
        private const int DefaultDuplicateWindowWidth = 850;
        private const int DefaultDuplicateWindowHeight = 510;

        /// <summary>
        /// Largest selection count that passes the graphic object check below; 1000 passes, 1001 is
        /// refused.
        /// </summary>
        public const int GraphicObjectDuplicateMaxLimit = 1000;
        /// <summary>
        /// Public ceiling for local variable duplicates, exposed for callers.
        /// </summary>
        public const int LocalVariableDuplicateMaxLimit = 10_000;

        #endregion Constants

        #region Methods

        internal static DuplicateDialogOptions GetDialogOption()
        {
            // The OK and Cancel buttons are hidden, and SizeToContent.Manual keeps the 850 by 510
            // size instead of fitting the window to its content.
            return new DuplicateDialogOptions
            {
                DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE"),
                IsDraggable = true,
                ShowOkButton = false,
                ShowCancelButton = false,
                StartupLocation = WindowStartupLocation.CenterOwner,
                Width = DefaultDuplicateWindowWidth,
                Height = DefaultDuplicateWindowHeight,
                SizeToContent = SizeToContent.Manual,
            };
        }

        internal static IList<ViewCompositionKey> GetDuplicatePageViews()
        {
            // Listed as start, binding, error, device address and summary pages.
            return new List<ViewCompositionKey>
            {
                ScreenDesignScreenController.DuplicateLocalVariableStartViewCompositionKey,
                ScreenDesignScreenController.DuplicateLocalVariableBindingCompositionKey,
                ScreenDesignScreenController.GraphicObjectDuplicateErrorViewCompositionKey,
                ScreenDesignScreenController.GraphicObjectDuplicateDeviceAddressViewCompositionKey,
                ScreenDesignScreenController.GraphicObjectDuplicateSummaryViewCompositionKey,
            };
        }

        internal static async Task<VariableDuplicateContext> CreateContextAsync(IUIServiceProvider uiServiceProvider, StoreInfo store, Guid screenUniqueId, PageRequest pageRequest, RangeCollection range, CancellationToken cancellationToken = default)
        {
            var serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            // Limits are fetched before the context exists, so they are already set when the start
            // page compares counts against Limits.LocalVariables.
            var limits = await DuplicateBaseHelper.GetDuplicateLimits(serviceClientFactory, store, screenUniqueId, cancellationToken).ConfigureAwait(true);
            var context = new VariableDuplicateContext(store, screenUniqueId, range)
            {
                Limits = limits,
                NumberOfDuplicates = DefaultDuplicateCount,
                PageRequest = pageRequest,
            };
            // The context is returned only after InitializeAsync completes with the same client
            // factory.
            await context.InitializeAsync(serviceClientFactory).ConfigureAwait(true);
            return context;
        }

        #region Validatations

        internal static bool IsSelectedItemsExceedGraphicObjectDuplicateMaxLimit(IApplicationService applicationService, int selectedItemsCount)
        {
            // A count at or below the limit returns false and shows nothing; above it, an error
            // dialog is shown and true is returned.
            if (selectedItemsCount <= GraphicObjectDuplicateMaxLimit)
            {
                return false;
            }
            var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_ERROR");
            var caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_DUPLICATE_MAX_LIMIT_SCREEN");
            var dialogInfo = new MessageDialogInfo
            {
                Caption = caption,
                Title = title,
                Image = MessageDialogImage.Error,
                DialogButtons = MessageDialogButtonGroup.OK,
                DefaultButton = MessageDialogResult.OK,
            };
            applicationService.MessageDialogService.ShowMessageDialog(dialogInfo);
            return true;
        }

        internal static async Task<bool> IsSelectedItemsHasValidationErrorAsync(IApplicationService applicationService, IValidationDataProviderService validationDataProvider, StoreInfo storeInfo, IList<Guid> selectedIds, CancellationToken cancellationToken)
        {
            // Counts only Error-level validation entries whose object id is among the selected
            // ids; a count of zero returns false without a dialog.
            var validationCount = await validationDataProvider.GetCountAsync(v => selectedIds.Contains(v.ObjectUniqueId.Value) && v.ErrorLevel == ErrorLevel.Error, storeInfo, cancellationToken).ConfigureAwait(true);
            if (validationCount <= 0)
            {
                return false;
            }
            var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_EXISTING_ERROR_TITLE");
            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_EXISTING_ERROR_CAPTION");
            var dialogInfo = new MessageDialogInfo
            {
                Caption = message,
                Title = title,
                Image = MessageDialogImage.Error,
                DialogButtons = MessageDialogButtonGroup.YesNo,
                DefaultButton = MessageDialogResult.No,
            };
            // The dialog defaults to No; true is returned for any answer other than No, and false
            // when the user picks No.
            return applicationService.MessageDialogService.ShowMessageDialog(dialogInfo) != MessageDialogResult.No;
        }

        #endregion Validatations
        #endregion Methods
    }
}
