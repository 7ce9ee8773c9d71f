/*
 * Gives old string-validation feedback items in Validations.dat an explicit error key. Any
 * feedback item, of any type, whose Identifier has a numeric No but a missing or empty
 * ErrorMessageKey is mapped by that number: 0 to ERROR_OUTOFRANGE, 1 to ERROR_STRINGLENGTHOVER and
 * 2 to ERROR_INVALIDCHARACTERS. Migrate reads the file through ScreenMigrator, edits matching
 * Identifier dictionaries in place, and writes the data back only if one was changed.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_StringValidations : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        public Compatibility_StringValidations(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        #region Interface Member  
        /// <summary>
        /// The same name is used for both the read and the write, so the edited data replaces the
        /// file it came from.
        /// </summary>
        string FileName = "Validations.dat";

        public void Migrate()
        {
            IDictionary<string, object> validationDatObj = ScreenMigrator.Read(FileName);
            if (validationDatObj == null)
                return;

            bool validationChanges = false;
            object feedbackItemsObj = new object();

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
                            IDictionary<string, object> feedbackItemIdentifier = null;
                            // Unlike the other migrations here, no Type filter is applied, so
                            // every feedback type is examined.
                            if (itemDictionary.TryGetValue("Identifier", out feedbackItemIdentifier))
                            {
                                string keyMessage;
                                // Whether this lookup succeeds is not checked; only the keyMessage
                                // value it leaves, tested below, decides whether the item is
                                // migrated.
                                feedbackItemIdentifier.TryGetValue("ErrorMessageKey", out keyMessage);
                                long errorNumber;
                                // Items that already have a key are skipped; since each branch
                                // sets a non-empty key, a second run leaves migrated items alone.
                                if (feedbackItemIdentifier.TryGetValue("No", out errorNumber) && string.IsNullOrEmpty(keyMessage))
                                {
                                    // For example, No 1 with no key becomes ERROR_STRINGLENGTHOVER
                                    // with No 0 and RestrictDownload false, while a No of 3 or
                                    // more matches no branch and stays unchanged.
                                    if (errorNumber == 0)
                                    {
                                        feedbackItemIdentifier["ErrorMessageKey"] = "ERROR_OUTOFRANGE";
                                        feedbackItemIdentifier["RestrictDownload"] = false;
                                        // No is reset to the int 0 only after its old value has
                                        // picked the key, so the mapping relies on reading No
                                        // before these assignments.
                                        feedbackItemIdentifier["No"] = 0;
                                        validationChanges = true;
                                    }
                                    else if (errorNumber == 1)
                                    {
                                        feedbackItemIdentifier["ErrorMessageKey"] = "ERROR_STRINGLENGTHOVER";
                                        feedbackItemIdentifier["RestrictDownload"] = false;
                                        feedbackItemIdentifier["No"] = 0;
                                        validationChanges = true;
                                    }
                                    else if (errorNumber == 2)
                                    {
                                        feedbackItemIdentifier["ErrorMessageKey"] = "ERROR_INVALIDCHARACTERS";
                                        feedbackItemIdentifier["RestrictDownload"] = false;
                                        // Only this branch adds an ErrorParameter, a one-element
                                        // array holding an empty string, which replaces any
                                        // existing parameter.
                                        feedbackItemIdentifier["ErrorParameter"] = new object[] { string.Empty };
                                        feedbackItemIdentifier["No"] = 0;
                                        validationChanges = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (validationChanges)
            {
                ScreenMigrator.Write(FileName, validationDatObj);
            }
        }
        #endregion
    }
}
