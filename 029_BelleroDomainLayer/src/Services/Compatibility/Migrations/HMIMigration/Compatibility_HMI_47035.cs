/*
 * Removes from Validations.dat every ScreenFeedbackItem whose ErrorMessageKey is
 * ERRORS_MAX_SCREENS or ERRORS_MAX_CONTENTS. Migrate reads the file through ScreenMigrator and
 * collects matching items while scanning FeedbackItems. It then deletes them afterwards through
 * RemoveErrorFromFeedbackItems and writes the dictionary back only when at least one item was
 * removed.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    //Remove the Screen error for max contents. This validation is changed as warning now.
    class Compatibility_HMI_47035 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        [NonSerialized]
        private IPropertyValidationManager validator;
        protected IPropertyValidationManager Validator
        {
            get { return validator ?? (validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>()); }
        }
        public Compatibility_HMI_47035(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        #region ICompatibilityMigrator implementation

        string FileName = "Validations.dat";
        public void Migrate()
        {
            string feedBackItemType = "ScreenFeedbackItem";
            IDictionary<string, object> validationDatObj = ScreenMigrator.Read(FileName);
            List<object> invalidErrors = new List<object>();

            if (validationDatObj == null)
                return;

            bool validationChanges = false;
            object feedbackItemsObj;

            if (validationDatObj.TryGetValue("FeedbackItems", out feedbackItemsObj))
            {
                List<object> feedbackItems = feedbackItemsObj as List<object>;
                if (feedbackItems != null)
                {
                    foreach (object feedbackItem in feedbackItems)
                    {
                        IDictionary<string, object> itemDictionary = feedbackItem as IDictionary<string, object>;
                        string feedbkBackType;
                        IDictionary<string, object> feedbackItemIdentifier;
                        string keyMessage;

                        // Every condition must hold in order, and the && chain stops at the first
                        // failure; items of another type, or without an Identifier or
                        // ErrorMessageKey, stay in the list.
                        if (itemDictionary != null && itemDictionary.TryGetValue("Type", out feedbkBackType) && feedbkBackType == feedBackItemType && itemDictionary.TryGetValue("Identifier", out feedbackItemIdentifier) && feedbackItemIdentifier.TryGetValue("ErrorMessageKey", out keyMessage))
                        {
                            // ERRORS_MAX_SCREENS on a ScreenFeedbackItem is also one of the keys
                            // Compatibility_HMI_46903 sets to Level 0; once this migration has
                            // removed such an item, that one has nothing left to change for it.
                            if (keyMessage == "ERRORS_MAX_SCREENS" || keyMessage == "ERRORS_MAX_CONTENTS")
                            {
                                validationChanges = true;
                                // Matches are only collected here, since removing from
                                // feedbackItems inside its own foreach would make the enumerator
                                // throw InvalidOperationException.
                                invalidErrors.Add(feedbackItem);
                            }
                        }
                    }
                }
                // If FeedbackItems is not a List<object>, feedbackItems is null and invalidErrors
                // is empty, so the loop inside never calls Remove on the null list.
                RemoveErrorFromFeedbackItems(feedbackItems, invalidErrors);
            }
            
            if (validationChanges)
            {
                ScreenMigrator.Write(FileName, validationDatObj);
            }
        }

        /// <summary>
        /// Each List.Remove deletes the first element equal to the collected item; an item that is
        /// not found is ignored.
        /// </summary>
        private void RemoveErrorFromFeedbackItems(List<object> actualFeedbackItem, List<object> invalidErrors)
        {
            foreach (var item in invalidErrors)
            {
                actualFeedbackItem.Remove(item);
            }
        }
        #endregion
    }
}
