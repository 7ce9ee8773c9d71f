/*
 * Removes stale screen-folder errors from the project's Validations.dat. Read through
 * ScreenMigrator, the file is a dictionary whose "FeedbackItems" entry is a list of item
 * dictionaries. Each item with Type "ScreenFolderFeedbackItem" and an Extension whose PropertyName
 * is "Name" is collected, and all collected items are taken out of the list after the scan. The
 * file is written back only if at least one item was collected, so a project without such errors
 * is left as it was. A null result from Read, a missing "FeedbackItems" key or a value that is not
 * a List<object> ends the migration with no change.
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
    /// Compatibility Check for HMI_00135
    /// </summary>
    class Compatibility_HMI_00135 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {

        /// <summary>
        /// Resolved on first access through the domain service locator and then cached in this
        /// field; the null-conditional yields null when no default locator is set.
        /// </summary>
        [NonSerialized]
        private IPropertyValidationManager validator;

        /// <summary>
        /// Gets the validator.
        /// </summary>
        protected IPropertyValidationManager Validator => this.validator ?? (this.validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());

        /// <summary>
        /// File Name for Validations.dat
        /// </summary>
        private string FileName = "Validations.dat";

        /// <summary>
        /// Initializes a new instance of the <see cref="Compatibility_HMI_00135"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">Current Project Cache Path</param>
        public Compatibility_HMI_00135(string currentProjectCachePath) : base(currentProjectCachePath) { }

        /// <summary>
        /// Migrate the Compatibility Issue for HMI_00135
        /// </summary>
        public void Migrate()
        {
            string feedbackItemType = "ScreenFolderFeedbackItem";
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
                            IDictionary<string, object> extensionDictionaryItems = null;
                            object propertyNameValue;
                            if (dictionaries.TryGetValue("Extension", out extensionDictionaryItems) && extensionDictionaryItems.TryGetValue("PropertyName", out propertyNameValue))
                            {
                                // The value is compared through ToString, ordinally and
                                // case-sensitively: a PropertyName of "Name" is collected, while
                                // "name" or "DisplayName" is not.
                                if (propertyNameValue.ToString() == "Name")
                                {
                                    isModified = true;
                                    // Matches are only gathered here, because removing from
                                    // feedbackItems inside this foreach would make the enumerator
                                    // throw InvalidOperationException.
                                    invalidErrors.Add(item);
                                }
                            }

                        }
                    }
                    // Runs even when nothing matched; with an empty list it changes nothing.
                    this.RemoveErrorFromFeedbackItems(feedbackItems, invalidErrors);
                }
                if (isModified)
                {

                    // The whole root dictionary is passed back, so keys other than FeedbackItems
                    // keep the values that were read.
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
                // Each err was taken from this same list, so Remove finds it and drops that entry.
                actualFeedbackItem.Remove(err);
            }
        }
    }
}
