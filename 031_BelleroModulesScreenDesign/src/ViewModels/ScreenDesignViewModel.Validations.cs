/*
 * Checks whether adding elements to a screen canvas stays within the application limits. It counts
 * both the canvas's graphic elements and the elements to add, including all their descendants,
 * tallying totals, file managers and content displays. It then runs three checks in order:
 * objects, content displays and file managers. The first failing check can show an error dialog
 * with the localized limit text and stops the rest, so a call shows at most one message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using BelleRo.ScreenDesigner.Core.Editor;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    internal static class LimitValidator
    {
        public static bool ValidateLimits(ScreenCanvas screenCanvas, IEnumerable<PropertyObject> elementsToAdd, bool showErrorMessage = true)
        {
            // Resolves the limits and the message dialog service once, for use by all three
            // checks.
            var context = ValidationContext.Create();
            CountInfo existingCountInfo = GetExistingCountInfo(screenCanvas);
            CountInfo newCountInfo = GetCountInfo(elementsToAdd);
            // The && chain short-circuits, so later checks run only when the earlier ones pass.
            return ValidateObjectCount(context, existingCountInfo.TotalCount, newCountInfo.TotalCount, newCountInfo.ImageCount + existingCountInfo.ImageCount, showErrorMessage)
                && ValidateScreenContentDisplaysCount(context, existingCountInfo.PopUpCount, newCountInfo.PopUpCount, showErrorMessage)
                && ValidateFileManagerCount(context, existingCountInfo.FileManagerCount, newCountInfo.FileManagerCount, showErrorMessage);
        }

        private static CountInfo GetExistingCountInfo(ScreenCanvas screenCanvas)
        {
            // Only children that are GraphicVisualBase are counted, by way of their models.
            return GetCountInfo(screenCanvas.Children.OfType<GraphicVisualBase>().Select(g => g.Model));
        }

        private static CountInfo GetCountInfo(IEnumerable<PropertyObject> propertyObjects)
        {
            var countInfo = new CountInfo();
            // Each object reached, parent or descendant, adds one to TotalCount. SubType is
            // compared ordinally, so its case must match exactly.
            foreach (var propertyObject in propertyObjects.EnumerateHierarchy(e => e.Children))
            {
                countInfo.TotalCount++;
                if (string.IsNullOrEmpty(propertyObject.SubType))
                {
                    continue;
                }

                if (propertyObject.SubType.Equals("FileManager", StringComparison.Ordinal))
                {
                    countInfo.FileManagerCount++;
                }
                else if (propertyObject.SubType.Equals("ContentDisplay", StringComparison.Ordinal) ||
                         propertyObject.SubType.Equals("SlideContentDisplay", StringComparison.Ordinal))
                {
                    // ContentDisplay and SlideContentDisplay both count toward the same content
                    // display limit.
                    countInfo.PopUpCount++;
                }
            }

            return countInfo;
        }

        private static bool ValidateObjectCount(ValidationContext context, int existingCount, int newCount, int resourceCount, bool showMessage)
        {
            int limit = context.ApplicationLimits.ObjectPerScreen;
            // One is subtracted before comparing. With a limit of 14, 10 existing plus 5 new plus
            // 0 images gives 14 and passes, while 6 new gives 15 and fails.
            if (existingCount + newCount - 1 + resourceCount <= limit)
            {
                return true;
            }

            if (showMessage)
            {
                DisplayValidationMessage(context, limit, "APPLICATION_LIMIT_SCREEN_OBJECT");
            }

            return false;
        }

        private static void DisplayValidationMessage(ValidationContext context, int limit, string localizationKey)
        {
            string msg = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", localizationKey);
            // The localized text serves as a format string, with the limit as its {0} argument.
            string message = string.Format(CultureInfo.InvariantCulture, msg, limit);
            string title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "APPLICATION_LIMIT");
            context.MessageDialogService.ShowMessageDialog(new MessageDialogInfo
            {
                Message = message,
                DialogButtons = MessageDialogButtonGroup.Ok,
                Image = MessageDialogImage.Error,
                Title = title
            }, new MessageDialogOptions(), null);
        }

        /// <summary>
        /// Passes while existing plus new content displays stay within ApplicationLimits.Popups,
        /// the same value shown in the message.
        /// </summary>
        private static bool ValidateScreenContentDisplaysCount(ValidationContext context, int existingCount, int newCount, bool showMessage)
        {
            if (existingCount + newCount <= context.ApplicationLimits.Popups)
            {
                return true;
            }

            if (showMessage)
            {
                DisplayValidationMessage(context, context.ApplicationLimits.Popups, "APPLICATION_LIMIT_CONTENT");
            }

            return false;
        }

        private static bool ValidateFileManagerCount(ValidationContext context, int existingCount, int newCount, bool showMessage)
        {
            // Passes only while existing and new file managers together number at most one. One
            // existing plus one new gives 2 and fails.
            if (existingCount + newCount <= 1)
            {
                return true;
            }

            if (showMessage)
            {
                DisplayValidationMessage(context, context.ApplicationLimits.FileManager, "FileManager_LIMIT");
            }

            return false;
        }

        private sealed class ValidationContext
        {
            public static ValidationContext Create()
            {
                var context = new ValidationContext();
                IUIServiceProvider uiServiceProvider = UIServiceProvider.Instance;
                // Both services come from UIServiceProvider.Instance, which must be set up before
                // validation runs.
                context.ApplicationLimits = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IApplicationLimits>();
                context.MessageDialogService = uiServiceProvider.Resolve<IApplicationService>().MessageDialogService;
                return context;
            }

            internal IApplicationLimits ApplicationLimits { get; private set; }

            internal IMessageDialogService MessageDialogService { get; private set; }
        }

        /// <summary>
        /// Plain tally filled by GetCountInfo. Its counters start at zero.
        /// </summary>
        private sealed class CountInfo
        {
            public int FileManagerCount { get; set; }

            public int PopUpCount { get; set; }

            public int TotalCount { get; set; }

            public int ImageCount { get; set; }
        }
    }
}
