/*
 * Removes stale screen feedback errors from the validation data: entries of Type
 * ScreenFeedbackItem whose identifier has the message key ERROR_MESSAGE_SOURCE_BINDABLE and whose
 * first error parameter is ColorIndexEnabled. Migrate collects the matches first, and
 * RemoveErrorFromFeedbackItems deletes them afterward. The file is written only if something
 * matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// The migrators for HMIIMG-2192
    /// </summary>
    internal class Compatibility_HMIIMG_2192 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        [NonSerialized]
        private IPropertyValidationManager validator;

        /// <summary>
        /// Resolved from DomainServiceLocator on first access and cached. If the result is null,
        /// the next access tries again.
        /// </summary>
        protected IPropertyValidationManager Validator => validator ?? (validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());

        private string FileName = @"Validations.dat";

        public Compatibility_HMIIMG_2192(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            var validationName = "ScreenFeedbackItem";
            IDictionary<string, object> activeProjectFeedbackItems = ScreenMigrator.Read(FileName);
            var invalidFeedbackItems = new List<object>();

            // A null read, a missing FeedbackItems key, or a value that is not a List<object> ends
            // the migration with nothing written.
            if (activeProjectFeedbackItems == null) return;

            var changed = false;
            var appPackedvalue = new object();

            if (activeProjectFeedbackItems.TryGetValue("FeedbackItems", out appPackedvalue))
            {
                if ((appPackedvalue as List<object>) == null) return;

                foreach (var savedItem in (List<object>)appPackedvalue)
                {
                    var itemdictionary = savedItem as IDictionary<string, object>;
                    string feedbackType;

                    if (
                        itemdictionary != null && (itemdictionary.TryGetValue("Type", out feedbackType) &&
                                                   feedbackType == validationName) &&
                        itemdictionary.TryGetValue("Identifier", out IDictionary<string, object> feedbackErrorIdentity))
                    {
                        if (feedbackErrorIdentity.TryGetValue("ErrorMessageKey", out var messageKey) &&
                            feedbackErrorIdentity.TryGetValue("ErrorParameter", out var parameter))
                        {
                            // Only the first parameter counts. A non-list or empty parameter gives
                            // null, which never equals ColorIndexEnabled.
                            var propIdFeedbackItem =
                                (parameter as IList<object>)?.FirstOrDefault()?.ToString();


                            if (messageKey.ToString() == "ERROR_MESSAGE_SOURCE_BINDABLE" && propIdFeedbackItem == "ColorIndexEnabled")
                            {
                                changed = true;
                                invalidFeedbackItems.Add(itemdictionary); //Generating a list of such item want to remove
                            }
                        }
                    }
                } //End of foreach 

                // Removal happens after the loop because removing from a List<object> while a
                // foreach enumerates it throws InvalidOperationException.
                RemoveErrorFromFeedbackItems((List<object>)appPackedvalue, invalidFeedbackItems);
                if (changed)
                    ScreenMigrator.Write(FileName, activeProjectFeedbackItems);
            }
        }
        private void RemoveErrorFromFeedbackItems(List<object> actualFeedbackItem, List<object> invalidErrors)
        {
            // List.Remove drops the first element equal to each collected item; for dictionaries
            // with default equality, that is the same object found in the loop.
            foreach (var item in invalidErrors)
            {
                actualFeedbackItem.Remove(item);
            }
        }
    }
}
