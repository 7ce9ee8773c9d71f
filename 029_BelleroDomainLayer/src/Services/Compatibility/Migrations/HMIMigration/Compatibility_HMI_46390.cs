/*
 * Edits Validations.dat so that ScreenFeedbackItem entries reporting ERRORS_MAX_SCREENOBJECTS for
 * the property PropertyObjects get an empty ModelName in their Extension dictionary. Migrate reads
 * the file through ScreenMigrator, walks the FeedbackItems list, changes matching items in place,
 * and writes the whole dictionary back only if one was changed. Items stay in the list; only their
 * Extension entry is set.
 */
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_46390 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Constructor
        public Compatibility_HMI_46390(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }
        #endregion

        #region Interface Member
       
        /// <summary>
        /// The same name is used for both the read and the write, so the changed dictionary
        /// replaces the data it was loaded from.
        /// </summary>
        string ValidationFileName = "Validations.dat";
        public void Migrate()
        {
            string feedBackItemType = "ScreenFeedbackItem";
            IDictionary<string, object> validationDatObj = ScreenMigrator.Read(ValidationFileName);
            if (validationDatObj == null)
                return;

            bool validationChanges = false;
            object feedbackItemsObj = new object();

            // Without a FeedbackItems entry, or with a value that is not a List<object>,
            // validationChanges stays false and nothing is written.
            if (validationDatObj.TryGetValue("FeedbackItems", out feedbackItemsObj))
            {
                List<object> feedbackItems = feedbackItemsObj as List<object>;
                if (feedbackItems != null)
                {
                    foreach (object feedbackItem in feedbackItems)
                    {
                        IDictionary<string, object> itemDictionary = feedbackItem as IDictionary<string, object>;
                        if (itemDictionary != null)
                        {
                            string feedbkBackType;
                            // Each filter level must pass before the next lookup runs: first Type,
                            // then Identifier and its ErrorMessageKey, then Extension and its
                            // PropertyName; a failure at any level skips the item.
                            if (itemDictionary.TryGetValue("Type", out feedbkBackType) && feedbkBackType == feedBackItemType)
                            {
                                IDictionary<string, object> feedbackItemIdentifier = null;
                                string keyMessage;
                                if (itemDictionary.TryGetValue("Identifier", out feedbackItemIdentifier) && feedbackItemIdentifier.TryGetValue("ErrorMessageKey", out keyMessage))
                                {
                                    if (keyMessage.Equals("ERRORS_MAX_SCREENOBJECTS"))
                                    {
                                        IDictionary<string, object> feedbackItemExtension = null;
                                        string propName;
                                        if (itemDictionary.TryGetValue("Extension", out feedbackItemExtension) && feedbackItemExtension.TryGetValue("PropertyName", out propName))
                                        {
                                            if (propName == "PropertyObjects")
                                            {
                                                // The indexer adds ModelName when it is missing and
                                                // overwrites it otherwise. Changing a nested
                                                // dictionary does not alter the list being
                                                // enumerated, so this is allowed inside the foreach.
                                                feedbackItemExtension["ModelName"] = string.Empty;
                                                validationChanges = true;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Writing only on change leaves a file with no matching item untouched.
            if (validationChanges)
            {
                ScreenMigrator.Write(ValidationFileName, validationDatObj);
            }
        }

        #endregion
    }
}
