/*
 * Removes the first system-architecture error about the initial screen ID from Validations.dat. An
 * item in "FeedbackItems" qualifies when its Type is "SystemArchitectureFeedbackItem", its
 * Identifier's ErrorMessageKey is "ERROR_MESSAGE_INITIALID_SCREENID", and its Extension's
 * PropertyName and Type are "Preferences.InitialScreenID" and "Target". The scan stops at that
 * first match, so one run removes at most one item. Removal and the ScreenMigrator write happen
 * together, and only when a match was found. A null read or a missing or non-list "FeedbackItems"
 * value ends with no change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Compatibility Check for HMI_46351
    /// </summary>
    class Compatibility_HMI_46351 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// File Name for Validations.dat
        /// </summary>
        private string FileName = "Validations.dat";

        /// <summary>
        /// Initializes a new instance of the <see cref="Compatibility_HMI_46351"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">Current Project Cache Path</param>
        public Compatibility_HMI_46351(string currentProjectCachePath) : base(currentProjectCachePath) { }

        /// <summary>
        /// Migrate the Compatibility Issue for HMI_46351
        /// </summary>
        public void Migrate()
        {
            string feedbackItemType = "SystemArchitectureFeedbackItem";
            var deserializedValidationFeedBackItem = ScreenMigrator.Read(FileName);
            List<object> invalidErrors = new List<object>();
            if (deserializedValidationFeedBackItem == null)
            {
                return;
            }

            bool isModified = false;
            object feedBackItem = new object();
            if (deserializedValidationFeedBackItem.TryGetValue("FeedbackItems", out feedBackItem))
            {
                var feedbackItems = feedBackItem as List<object>;
                if (feedbackItems != null)
                {
                    foreach (var item in feedbackItems)
                    {
                        var dictionaries = item as IDictionary<string, object>;
                        string type;
                        if (dictionaries != null && dictionaries.TryGetValue("Type", out type) && type == feedbackItemType)
                        {
                            IDictionary<string, object> identifierDictionaryItems = null;
                            IDictionary<string, object> extensionDictionaryItems = null;
                            object errorMessageKeyValue;
                            object propertyNameValue;
                            object propetyType;
                            // All five lookups must succeed before any value is compared;
                            // Convert.ToString with the invariant culture turns each object into
                            // text, and a null into an empty string, which matches none of the
                            // three literals.
                            if (dictionaries.TryGetValue("Identifier", out identifierDictionaryItems) && dictionaries.TryGetValue("Extension", out extensionDictionaryItems) &&
                                identifierDictionaryItems.TryGetValue("ErrorMessageKey", out errorMessageKeyValue) &&
                                extensionDictionaryItems.TryGetValue("PropertyName", out propertyNameValue) &&
                                extensionDictionaryItems.TryGetValue("Type", out propetyType) &&
                                Convert.ToString(errorMessageKeyValue, CultureInfo.InvariantCulture) == "ERROR_MESSAGE_INITIALID_SCREENID" &&
                                Convert.ToString(propertyNameValue, CultureInfo.InvariantCulture) == "Preferences.InitialScreenID" &&
                                Convert.ToString(propetyType, CultureInfo.InvariantCulture) == "Target")
                            {
                                isModified = true;
                                // The item is only recorded; the list is not changed while foreach
                                // is still enumerating it.
                                invalidErrors.Add(item);
                                // Leaving the loop at the first match means that if the file held
                                // two such items, the second stays until a later run.
                                break;
                            }
                        }
                    }
                }

                // feedbackItems is in scope and non-null here whenever isModified is true, because
                // the flag is only set inside that branch.
                if (isModified)
                {
                    // Removal must come before the write so the saved dictionary no longer holds
                    // the item.
                    this.RemoveErrorFromFeedbackItems(feedbackItems, invalidErrors);
                    ScreenMigrator.Write(FileName, deserializedValidationFeedBackItem);
                }
            }
        }

        /// <summary>
        /// Remove error from feedback list
        /// </summary>
        /// <param name="actualFeedbackItem">List of actual feedback items</param>
        /// <param name="invalidErrors">List of Invalid errors</param>
        private void RemoveErrorFromFeedbackItems(List<object> actualFeedbackItem, List<object> invalidErrors)
        {
            foreach (object err in invalidErrors)
            {
                // err came from actualFeedbackItem, so Remove finds it and drops it.
                actualFeedbackItem.Remove(err);
            }
        }
    }
}
