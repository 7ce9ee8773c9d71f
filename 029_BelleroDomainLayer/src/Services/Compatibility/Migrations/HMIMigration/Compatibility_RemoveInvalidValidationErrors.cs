/*
 * Deletes three kinds of feedback items from Validations.dat: SystemArchitectureFeedbackItem
 * entries whose Extension Type is Equipment, ScreenFeedbackItem entries with
 * FEEDBACKZONE_INVALID_CONVERTERMODE for a mode in BindingHelper.OneWaySupportedConverter, and
 * ConverterFeedbackItem entries with ERROR_MESSAGE_TARGET_BINDABLE. Each rule is a lambda passed
 * to ValidationCompatibilityHelpers.MigrateFeedbackItem together with its type name. The lambdas
 * only collect matches into invalidErrors and set modified, both captured from Migrate. After all
 * three passes, the collected items are removed from the list returned by TryGetFeedbackItems, and
 * the data is written back through ScreenMigrator only when something was collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    //Compatibility for Errors that are invalid but already available in validation.dat
    class Compatibility_RemoveInvalidValidationErrors : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// This is the same path that is passed to the base constructor; it locates the validation
        /// data read in Migrate.
        /// </summary>
        private readonly string _projectPath;

        public Compatibility_RemoveInvalidValidationErrors(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            this._projectPath = currentProjectCachePath;
        }

        public void Migrate()
        {
            List<object> invalidErrors = new List<object>();
            bool modified = false;

            // Matches on Extension.Type alone, compared through ToString; the item's Identifier
            // and error key are not consulted.
            Action<IDictionary<string, object>> removeTypeEquipmentItem = feedbackItem =>
            {
                IDictionary<string, object> extension;
                object typeValue;

                if ((feedbackItem.TryGetValue("Extension", out extension)) && (extension.TryGetValue("Type", out typeValue)))
                {
                    if (typeValue.ToString() == "Equipment")
                    {
                        modified = true;
                        invalidErrors.Add(feedbackItem);
                    }
                }
            };

            Action<IDictionary<string, object>> removeInvalidConverterModeError = feedbackItem =>
            {
                IDictionary<string, object> identifier;
                object errorMessageKeyValue;
                object errorParameterValue;

                if (feedbackItem.TryGetValue("Identifier", out identifier)
                    && identifier.TryGetValue("ErrorMessageKey", out errorMessageKeyValue)
                    && identifier.TryGetValue("ErrorParameter", out errorParameterValue))
                {
                    // Takes the first ErrorParameter entry as the conversion mode; if the
                    // parameter is not an IList<object> or is empty, the null-conditional chain
                    // yields null.
                    string conversionMode = (errorParameterValue as IList<object>)?.FirstOrDefault()?.ToString();

                    // Both conditions must hold: the key must match, and
                    // BindingHelper.OneWaySupportedConverter must list the mode; the same key with
                    // a mode outside that set keeps its item.
                    if (errorMessageKeyValue.ToString() == "FEEDBACKZONE_INVALID_CONVERTERMODE"
                        && BindingHelper.OneWaySupportedConverter.Contains(conversionMode))
                    {
                        modified = true;
                        invalidErrors.Add(feedbackItem);
                    }
                }
            };

            Action<IDictionary<string, object>> removeInvalidTargetBindableError = feedbackItem =>
            {
                IDictionary<string, object> identifier;
                object errorMessageKey;

                if (feedbackItem.TryGetValue("Identifier", out identifier) && identifier.TryGetValue("ErrorMessageKey", out errorMessageKey))
                {
                    if (errorMessageKey.ToString() == "ERROR_MESSAGE_TARGET_BINDABLE")
                    {
                        modified = true;
                        invalidErrors.Add(feedbackItem);
                    }
                }
            };

            //Validations.dat
            IDictionary<string, object> validationItems = ValidationCompatibilityHelpers.ReadValidationData(_projectPath);

            if (validationItems == null)
            {
                return;
            }

            //Code to remove the invalid error having wrong Validation Error Source
            ValidationCompatibilityHelpers.MigrateFeedbackItem("SystemArchitectureFeedbackItem",
                                                               validationItems, removeTypeEquipmentItem);

            //Code to remove error with invalid conversion mode.
            ValidationCompatibilityHelpers.MigrateFeedbackItem("ScreenFeedbackItem",
                validationItems, removeInvalidConverterModeError);

            //Code to remove invalid error from bindings.
            ValidationCompatibilityHelpers.MigrateFeedbackItem("ConverterFeedbackItem",
                validationItems, removeInvalidTargetBindableError);

            bool success;
            // Removal happens here, after all three passes, so the lambdas never modify the
            // feedback list themselves.
            List<object> actualFeedbackItem = ValidationCompatibilityHelpers.TryGetFeedbackItems(validationItems, out success);

            // When the feedback list cannot be obtained, nothing is removed or written, even if
            // modified is true.
            if (success)
            {
                RemoveErrorFromFeedbackItems(actualFeedbackItem, invalidErrors);

                if (modified)
                {
                    // The lambdas set modified through closure capture, so it reflects every match
                    // found in the three passes.
                    ScreenMigrator.Write("Validations.dat", validationItems);
                }
            }
        }

        /// <summary>
        /// Each List.Remove deletes the first element equal to a collected item; items that are not
        /// present are ignored.
        /// </summary>
        private void RemoveErrorFromFeedbackItems(List<object> actualFeedbackItem, List<object> invalidErrors)
        {
            foreach (var item in invalidErrors)
            {
                actualFeedbackItem.Remove(item);
            }
        }
    }
}
