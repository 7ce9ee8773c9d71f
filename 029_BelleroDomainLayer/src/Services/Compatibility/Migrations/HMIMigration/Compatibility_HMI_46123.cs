/*
 * Deletes stored ScreenFeedbackItem entries in Validations.dat whose Extension names the
 * CurrentValue property, then saves the file. Migrate reads the file through the base class's
 * ScreenMigrator and collects matching entries during the scan. It removes them only after the
 * scan, and writes only when something matched and a FeedbackItems key was present.
 */
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services.Validation;
    using Bellero.DomainLayer.Services.Compatibility.Migrations;
    using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
    using Bellero.Infrastructure.Interfaces.Compatibility;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// Migration to remove the false HMI Property Validation feedback items for the CurrentValue property.
    /// </summary>
    internal class Compatibility_HMI_46123 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        [NonSerialized]
        private IPropertyValidationManager validator;

        /// <summary>
        /// Resolved from the service locator on first access and cached; null when no default
        /// locator is set.
        /// </summary>
        protected IPropertyValidationManager Validator
        {
            get
            {
                return this.validator ?? (this.validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());
            }
        }

        private string FileName = "Validations.dat";

        public Compatibility_HMI_46123(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            string feedbackItemType = "ScreenFeedbackItem";
            IDictionary<string, object> validationDat = this.ScreenMigrator.Read(this.FileName);
            // Matches are gathered here because removing from feedbackList inside its own foreach
            // would make the enumerator throw InvalidOperationException.
            var errorsToRemove = new List<object>();

            if (validationDat == null)
            {
                return;
            }

            bool hasModification = false;

            object feedbacks = new object();

            // Without a FeedbackItems key, nothing is removed and nothing is written.
            if (validationDat.TryGetValue("FeedbackItems", out feedbacks))
            {
                List<object> feedbackList = feedbacks as List<object>;
                if (feedbackList != null)
                {
                    foreach (object feedback in feedbackList)
                    {
                        IDictionary<string, object> feedbackItem = feedback as IDictionary<string, object>;

                        if (feedbackItem != null)
                        {
                            if (feedbackItem.TryGetValue("Type", out string type) && type == feedbackItemType)
                            {
                                IDictionary<string, object> extension = null;

                                if (feedbackItem.TryGetValue("Extension", out extension))
                                {
                                    // The stored value is compared by its ToString text,
                                    // case-sensitively, so only an exact "CurrentValue" matches.
                                    if (extension.TryGetValue("PropertyName", out object property) && property.ToString() == "CurrentValue")
                                    {
                                        hasModification = true;
                                        errorsToRemove.Add(feedback);
                                    }
                                }
                            }
                        }
                    }

                    /* Deleting an incorrect validation error.*/
                    this.RemoveErrorFromFeedbackItems(feedbackList, errorsToRemove);
                }

                /* Serialising the validation error file deleting the feedback item.*/
                if (hasModification)
                {
                    // validationDat still references feedbackList, so the removals made above are
                    // what gets serialized.
                    this.ScreenMigrator.Write(this.FileName, validationDat);
                }
            }
        }

        /// <summary>
        /// Method to update the actual feedback item errors with the migrated feedback item
        /// </summary>
        /// <param name="actualFeedbackItem"> The reference of actual list of error feedback items.</param>
        /// <param name="invalidErrors"> The list of feedback items violating the validation check.</param>
        private void RemoveErrorFromFeedbackItems(List<object> actualFeedbackItem, List<object> invalidErrors)
        {
            // Each collected entry is the same object taken from the list, so Remove finds it;
            // Remove drops only the first occurrence, and for an absent item it returns false
            // rather than throwing.
            foreach (var invalidItem in invalidErrors) // Remove all the invalid items first.
            {
                actualFeedbackItem.Remove(invalidItem);
            }
        }
    }
}
