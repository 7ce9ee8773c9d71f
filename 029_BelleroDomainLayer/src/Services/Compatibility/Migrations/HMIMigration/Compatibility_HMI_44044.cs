/*
 * Reads Validations.dat through ScreenMigrator, finds every VariableFeedbackItem whose Identifier
 * carries the ErrorMessageKey ERROR_MESSAGE_INVALID_DEVICEADDRESS_IECADDRESS, and deletes those
 * items from the FeedbackItems list. Matches are gathered into a separate list during the scan and
 * removed afterwards by RemoveErrorFromFeedbackItems. The whole dictionary is written back only
 * when at least one item matched.
 */
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using System.Collections.Generic;
using System;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    //Remove the Variable error for uppercase/lowercase. This validation is changed as warning now.
    class Compatibility_HMI_44044 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        [NonSerialized]
        private IPropertyValidationManager validator;
        protected IPropertyValidationManager Validator
        {
            get { return validator ?? (validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>()); }
        }
        public Compatibility_HMI_44044(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }
        #region ICompatibilityMigrator implementation
        /// <summary>
        /// The same file name is used for both the read and the write, so the edited dictionary
        /// replaces the data it was loaded from.
        /// </summary>
        string FileName = "Validations.dat";
        public void Migrate()
        {
            string feedBackItemType = "VariableFeedbackItem";
            IDictionary<string, object> validationDatObj = ScreenMigrator.Read(FileName);
            List<object> invalidErrors = new List<object>();

            if (validationDatObj == null)
                return;

            bool validationChanges = false;
            object feedbackItemsObj = new object();

            // A file without a FeedbackItems entry leaves nothing to remove, and validationChanges
            // stays false so the file is not rewritten.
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
                        object messageKeyObj;

                        // The && chain short-circuits, so each lookup runs only after the one
                        // before it succeeded; an item of another type, or missing Type,
                        // Identifier or ErrorMessageKey, is skipped.
                        if (itemDictionary != null && itemDictionary.TryGetValue("Type", out feedbkBackType) && feedbkBackType == feedBackItemType && itemDictionary.TryGetValue("Identifier", out feedbackItemIdentifier) && feedbackItemIdentifier.TryGetValue("ErrorMessageKey", out messageKeyObj))
                        {
                            // The key is compared through ToString, so the stored value needs no
                            // particular type to match.
                            if (messageKeyObj.ToString() == "ERROR_MESSAGE_INVALID_DEVICEADDRESS_IECADDRESS")
                            {
                                validationChanges = true;
                                // Matches are only collected here because removing from
                                // feedbackItems inside its own foreach would make the enumerator
                                // throw InvalidOperationException.
                                invalidErrors.Add(feedbackItem);
                            }
                        }
                    }
                }

                // When FeedbackItems is not a List<object>, feedbackItems is null but
                // invalidErrors is still empty, so this call loops over nothing and never touches
                // the null list.
                RemoveErrorFromFeedbackItems(feedbackItems, invalidErrors);

                if (validationChanges)
                {
                    ScreenMigrator.Write(FileName, validationDatObj);
                }
            }
        }

        /// <summary>
        /// Each List.Remove deletes the first element equal to the collected item and simply
        /// returns false when none is found.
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
