/*
 * Deletes two equipment-count errors from Validations.dat. Items in "FeedbackItems" with Type
 * "SystemArchitectureFeedbackItem" whose Identifier's ErrorMessageKey is exactly
 * "ERRORS_MAX_EQUIPMENTS" or "ERRORS_MAX_SPCIFIC_EQUIPMENTS" are collected during the scan and
 * removed from the list once it is over. The file is read and written through ScreenMigrator and
 * written only if something was removed; a null read or a missing or non-list "FeedbackItems"
 * value makes no change.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Compatibility Check for HMI_46174
    /// </summary>
    class Compatibility_HMI_46174 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// File Name for Validations.dat
        /// </summary>
        private string FileName = "Validations.dat";

        /// <summary>
        /// Initializes a new instance of the <see cref="Compatibility_HMI_46174"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">Current Project Cache Path</param>
        public Compatibility_HMI_46174(string currentProjectCachePath) : base(currentProjectCachePath) { }

        /// <summary>
        /// Migrate the Compatibility Issue for HMI_46174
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
            object feedBackItem;
            if (deserializedValidationFeedBackItem.TryGetValue("FeedbackItems", out feedBackItem))
            {
                var feedbackItems = feedBackItem as List<object>;
                if (feedbackItems != null)
                {
                    foreach (object item in feedbackItems)
                    {
                        var dictionaries = item as IDictionary<string, object>;
                        string type;
                        if (dictionaries != null && dictionaries.TryGetValue("Type", out type) && type == feedbackItemType)
                        {
                            IDictionary<string, object> identifierDictionaryItems = null;
                            string errorMessageKeyValue;
                            // An item without an Identifier, or without an ErrorMessageKey in it,
                            // is kept.
                            if (dictionaries.TryGetValue("Identifier", out identifierDictionaryItems) && identifierDictionaryItems.TryGetValue("ErrorMessageKey", out errorMessageKeyValue))
                            {
                                if (errorMessageKeyValue == "ERRORS_MAX_EQUIPMENTS" || errorMessageKeyValue == "ERRORS_MAX_SPCIFIC_EQUIPMENTS")
                                {
                                    // dictionaries is the same reference as item, only typed, so
                                    // Remove below finds it in feedbackItems.
                                    invalidErrors.Add(dictionaries);
                                    isModified = true;
                                }
                            }

                        }
                    }
                    // Removing happens after the scan because changing the list while the foreach
                    // enumerates it would throw.
                    foreach (var err in invalidErrors)
                    {
                        feedbackItems.Remove(err);
                    }
                }
            }

            // isModified can only be true when the list was found and changed, so this check
            // outside the FeedbackItems branch never writes an unchanged file.
            if (isModified)
            { 
                    ScreenMigrator.Write(FileName, deserializedValidationFeedBackItem);
            }
        }
    }
}
