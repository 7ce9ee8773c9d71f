/*
 * Sets the Level of selected count-limit feedback items in Validations.dat to 0. Migrate reads the
 * file through ScreenMigrator, scans FeedbackItems, updates each matching Identifier dictionary in
 * place, and writes the whole dictionary back only when something changed.
 */
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_46903 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        public Compatibility_HMI_46903(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            //Validation migration changing level of max count of screen, Alarm and Alarmgroup values to 0 (Error)
            IDictionary<string, object> validationDatObj = ScreenMigrator.Read("Validations.dat");

            if (validationDatObj == null)
                return;

            bool validationChanges = false;
            object feedbackItemsObj = new object();

            if(validationDatObj.TryGetValue("FeedbackItems",out feedbackItemsObj))
            {
                List<object> feedbackItems = feedbackItemsObj as List<object>;
                if (feedbackItems!=null)
                {
                    foreach(object feedbackItem in feedbackItems)
                    {
                        IDictionary<string, object> itemDictionary = feedbackItem as IDictionary<string, object>;
                        if (itemDictionary != null)
                        {
                            string feedbkBackType;
                            if(itemDictionary.TryGetValue("Type",out feedbkBackType))
                            {
                                // Type and key are tested independently, so any of the three types
                                // combined with any of the four keys matches; for example, an
                                // AlarmFeedbackItem carrying ERRORS_MAX_SCREENS also gets Level 0.
                                if(feedbkBackType == "ScreenFeedbackItem" || feedbkBackType == "AlarmFeedbackItem" || feedbkBackType == "ConverterFeedbackItem")
                                {
                                    IDictionary<string,object> feedbackItemIdentifier = null;
                                    string keyMessage;
                                    // The && chain short-circuits: ErrorMessageKey is looked up
                                    // only when an Identifier dictionary was found, and items
                                    // lacking either are skipped.
                                    if (itemDictionary.TryGetValue("Identifier", out feedbackItemIdentifier) && feedbackItemIdentifier.TryGetValue("ErrorMessageKey", out keyMessage))
                                    {
                                        if ((keyMessage.Equals("ERROR_MAX_ALARMCOUNT") || keyMessage.Equals("ERROR_MAX_ALARMGROUPCOUNT") || keyMessage.Equals("ERRORS_MAX_SCREENS") || keyMessage.Equals("ERROR_MESSAGE_VALIDATE_MAXCOUNT_CONVERTERS")))
                                        {
                                            // The value is the long literal 0L, not the int 0;
                                            // Level is overwritten whatever it held before, and
                                            // added if it was absent.
                                            feedbackItemIdentifier["Level"] = 0L;
                                            validationChanges = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // When no item matched, the file is left as read and is not rewritten.
            if(validationChanges)
            {
                ScreenMigrator.Write("Validations.dat",validationDatObj);
            }      
        }
    }
}
