/*
 * Removes two kinds of recipe validation errors from Validations.dat, which is read and written
 * through RecipeMigrator. In the "FeedbackItems" list, an item is dropped when its Type is
 * "RecipeFeedbackItem" and its Extension's PropertyName is either "Label", or "RecipeCount" with
 * FamilyID and GroupID both "0" as text. Matches are gathered during the scan through
 * MakeErrorInvalid, which also raises the shared modified flag, and RemoveErrorFromFeedbackItems
 * takes them out of the list afterwards. The file is written only when at least one item was
 * dropped; a null read or a missing or non-list "FeedbackItems" value leaves it untouched.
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
    /// Compatibility Check for HMI_44377
    /// </summary>
    class Compatibility_HMI_44377 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// PropertyName value that, together with zero family and group IDs, marks an item for
        /// removal.
        /// </summary>
        private const string RECIPE_COUNT = "RecipeCount";

        /// <summary>
        /// Resolved on first access through the domain service locator and cached; null when no
        /// default locator is set.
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
        /// Initializes a new instance of the <see cref="Compatibility_HMI_44377"/> class.
        /// </summary>
        /// <param name="currentProjectCachePath">Current Project Cache Path</param>
        public Compatibility_HMI_44377(string currentProjectCachePath) : base(currentProjectCachePath) { }

        /// <summary>
        /// Migrate the Compatibility Issue for HMI_44377
        /// </summary>
        public void Migrate()
        {
            string feedbackItemType = "RecipeFeedbackItem";
            var deserializedValidationFeedBackItem = RecipeMigrator.Read(FileName);
            List<object> invalidError = new List<object>();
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
                    foreach (object item in feedbackItems)
                    {
                        var dictionaries = item as IDictionary<string, object>;
                        string type;
                        IDictionary<string, object> extensiondictionaryItems;
                        object properyNameValue;
                        // All of these lookups must succeed, so an item lacking Type, Extension or
                        // PropertyName is kept.
                        if (dictionaries != null && dictionaries.TryGetValue("Type", out type) && type == feedbackItemType
                            && dictionaries.TryGetValue("Extension", out extensiondictionaryItems) && extensiondictionaryItems.TryGetValue("PropertyName", out properyNameValue))
                        {
                            if (properyNameValue.ToString() == "Label")
                            {
                                this.MakeErrorInvalid(ref isModified, ref invalidError, item);
                            }
                            else
                            {
                                // Checked only for non-Label items. Example: RecipeCount with
                                // FamilyID 0 and GroupID 0 gives "0" and "0" from ToString and is
                                // removed; FamilyID 0 with GroupID 3 is kept, as is RecipeCount
                                // with either ID absent.
                                object familyID;
                                object groupID;
                                if (properyNameValue.ToString() == RECIPE_COUNT && extensiondictionaryItems.TryGetValue("FamilyID", out familyID) && extensiondictionaryItems.TryGetValue("GroupID", out groupID)
                                    && familyID.ToString() == "0" && groupID.ToString() == "0")
                                {
                                    this.MakeErrorInvalid(ref isModified, ref invalidError, item);
                                }
                            }
                        }
                    }

                    // Removal waits until the foreach is done, since changing feedbackItems while
                    // it is enumerated would throw.
                    this.RemoveErrorFromFeedbackItems(feedbackItems, invalidError);
                }

                if (isModified)
                {
                    // Passes the whole root dictionary, so keys other than FeedbackItems go back
                    // as read.
                    RecipeMigrator.Write(FileName, deserializedValidationFeedBackItem);
                }
            }
        }

        /// <summary>
        /// Make Error Invalid
        /// </summary>
        /// <param name="modified">Modified Flag</param>
        /// <param name="invalidErrors">Invalid Errors list</param>
        /// <param name="item">Recipe Item to be added as invalid item</param>
        private void MakeErrorInvalid(ref bool modified, ref List<object> invalidErrors, object item)
        {
            // ref carries the flag back to the caller's isModified; invalidErrors is also passed
            // by ref, though only its content changes.
            modified = true;
            invalidErrors.Add(item);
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
                // Each entry came from actualFeedbackItem itself, so Remove finds and drops it.
                actualFeedbackItem.Remove(err);
            }
        }
    }
}
