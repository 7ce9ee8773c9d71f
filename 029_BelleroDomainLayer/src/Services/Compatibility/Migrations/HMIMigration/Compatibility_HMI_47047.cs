/*
 * Renames an error key in Validations.dat: a ScreenFeedbackItem reported as
 * ERROR_INVALIDCHARACTERS for the property ClickTrigger.Source gets the key
 * ERROR_TRIGGER_SOURCE_EMPTY instead. Migrate reads the file through ScreenMigrator, walks
 * FeedbackItems, and edits the matching Identifier dictionaries in place. It writes everything
 * back only if an item was edited.
 */
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_47047 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        public Compatibility_HMI_47047(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            string feedBackItemType = "ScreenFeedbackItem";
            IDictionary<string, object> validationDatObj = ScreenMigrator.Read("Validations.dat");

            if (validationDatObj == null)
                return;

            bool validationChanges = false;
            object feedbackItemsObj = new object();

            // A missing FeedbackItems entry, or a value that is not a List<object>, leaves
            // validationChanges false, so the file is not rewritten.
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
                            if (itemDictionary.TryGetValue("Type", out feedbkBackType) && feedbkBackType == feedBackItemType)
                            {
                                IDictionary<string, object> feedbackItemIdentifier = null;
                                string keyMessage;
                                // ErrorMessageKey is read only when an Identifier dictionary
                                // exists; the item is skipped if either is missing.
                                if (itemDictionary.TryGetValue("Identifier", out feedbackItemIdentifier) && feedbackItemIdentifier.TryGetValue("ErrorMessageKey", out keyMessage))
                                {
                                    if (keyMessage.Equals("ERROR_INVALIDCHARACTERS"))
                                    {
                                        IDictionary<string, object> feedbackItemExtension = null;
                                        string propName;
                                        // The property name comes from the separate Extension
                                        // dictionary, while the key being changed lives in
                                        // Identifier; both must be present for a match.
                                        if (itemDictionary.TryGetValue("Extension", out feedbackItemExtension) && feedbackItemExtension.TryGetValue("PropertyName", out propName))
                                        {
                                            // For example, the key ERROR_INVALIDCHARACTERS with
                                            // PropertyName ClickTrigger.Source is rewritten, while
                                            // the same key on any other property is left as it is.
                                            if (propName == "ClickTrigger.Source")
                                            {
                                                // Only ErrorMessageKey changes; the other Identifier
                                                // entries keep their values, and the item stays in
                                                // the list.
                                                feedbackItemIdentifier["ErrorMessageKey"] = "ERROR_TRIGGER_SOURCE_EMPTY";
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

            if (validationChanges)
            {
                ScreenMigrator.Write("Validations.dat", validationDatObj);
            }
        }
    }
}
