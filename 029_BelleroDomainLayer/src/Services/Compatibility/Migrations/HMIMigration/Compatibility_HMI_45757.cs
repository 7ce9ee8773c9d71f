/*
 * Lowers the level of two language-limit errors in Validations.dat from 1 to 0 instead of removing
 * them. For each item in "FeedbackItems" with Type "LanguageFeedbackItem" whose Identifier's
 * ErrorMessageKey is "ERROR_MAX_LANGUAGE_REGION_COUNT" or "ERROR_MAX_LANGUAGE_TEXT_COUNT", a Level
 * of 1 is replaced by 0 in place. The file, read and written through ScreenMigrator, is saved only
 * if at least one level changed; a null read or a missing or non-list "FeedbackItems" value leaves
 * it as it was.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Compatibility Check for HMI_45757
    /// </summary>
    class Compatibility_HMI_45757 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// File Name for Validations.dat
        /// </summary>
        private string ValidationFileName = "Validations.dat";
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Compatibility_HMI_45757"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">Current Project Cache Path</param>
        public Compatibility_HMI_45757(string currentProjectCachePath) : base(currentProjectCachePath) { }

        /// <summary>
        /// Migrate the Compatibility Issue for HMI_45757
        /// </summary>
        public void Migrate()
        {
            string feedbackItemType = "LanguageFeedbackItem";
            var deserializedValidationFeedBackItem = ScreenMigrator.Read(ValidationFileName);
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

                    // Only values inside the item dictionaries change here, not the list being
                    // enumerated, so editing during the foreach is allowed.
                    foreach (var item in feedbackItems)
                    {
                        var dictionaries = item as IDictionary<string, object>;
                        string type;
                        if (dictionaries != null && dictionaries.TryGetValue("Type", out type) && type == feedbackItemType)
                        {
                            IDictionary<string, object> identifierDictionaryItems = null;
                            string errorMessageKeyValue;
                            if (dictionaries.TryGetValue("Identifier", out identifierDictionaryItems) && identifierDictionaryItems.TryGetValue("ErrorMessageKey", out errorMessageKeyValue))
                            {

                                // String.Equals here is ordinal and case-sensitive, so the keys
                                // must match exactly.
                                if (errorMessageKeyValue.Equals("ERROR_MAX_LANGUAGE_REGION_COUNT") || errorMessageKeyValue.Equals("ERROR_MAX_LANGUAGE_TEXT_COUNT"))
                                {
                                    long levelValue;
                                    // Items already at Level 0, or with any level other than 1,
                                    // are left alone, so a second run changes nothing and writes
                                    // nothing.
                                    if (identifierDictionaryItems.TryGetValue("Level", out levelValue) && levelValue == 1)
                                    {
                                        // The cast stores a boxed long, the same type the Level
                                        // lookup reads back.
                                        identifierDictionaryItems["Level"] = (long)0;
                                        isModified = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // Storing the file after modifications
                if (isModified)
                {
                    ScreenMigrator.Write(ValidationFileName, deserializedValidationFeedBackItem);
                }
            }
        }
    }
}
