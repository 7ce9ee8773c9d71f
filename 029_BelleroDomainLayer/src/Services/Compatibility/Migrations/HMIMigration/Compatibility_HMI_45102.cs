/*
 * Rewrites stored max-variable-count feedback in Validations.dat: each VariableFeedbackItem keyed
 * ERROR_MAX_VARIABLECOUNT at level 1 is lowered to level 0, and its RestrictDownload is turned
 * off. Migrate reads the file through the base class's ScreenMigrator and edits the deserialized
 * dictionaries in place. It writes the same object graph back only when at least one item changed.
 */
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
    using Bellero.Infrastructure.Interfaces.Compatibility;
    using Bellero.Utilities;
    using Bellero.DomainLayer.Interface;

    /// <summary>
    /// Revert the max variable check changes for level 1.
    /// Validation: Project validation does not report invalid tag props.
    /// </summary>
    internal class Compatibility_HMI_45102 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// The same name is used by Read and Write, so edits return to the file they were read
        /// from.
        /// </summary>
        private string FileName = "Validations.dat";

        public Compatibility_HMI_45102(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            string feedbackItemType = "VariableFeedbackItem";
            // A null result ends the migration without writing anything.
            IDictionary<string, object> validationDat = this.ScreenMigrator.Read(this.FileName);

            if (validationDat == null)
            {
                return;
            }

            bool hasModification = false;

            object feedbacks = new object();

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
                            // Entries that are not dictionaries, and items of other types, are
                            // passed over.
                            if (feedbackItem.TryGetValue("Type", out string type) && type == feedbackItemType)
                            {
                                IDictionary<string, object> identifier = null;

                                if (feedbackItem.TryGetValue("Identifier", out identifier))
                                {
                                    if (identifier.TryGetValue("ErrorMessageKey", out string errorMessageKey) && errorMessageKey == "ERROR_MAX_VARIABLECOUNT")
                                    {
                                        // Only level 1 is changed; afterwards the level is 0, so a
                                        // repeated run finds nothing to change and writes nothing.
                                        if (identifier.TryGetValue("Level", out long level) && level == 1)
                                        {
                                            identifier["RestrictDownload"] = false;
                                            identifier["Level"] = 0;
                                            hasModification = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Skipping Write when nothing matched leaves the file untouched.
            if (hasModification)
            {
                this.ScreenMigrator.Write(FileName, validationDat);
            }
        }

        /// <summary>
        /// Returns true when Read gives null and false otherwise; the data that was read is handed
        /// back through validationDat.
        /// </summary>
        public bool GetValue(out IDictionary<string, object> validationDat)
        {
            validationDat = this.ScreenMigrator.Read(this.FileName);
            if (validationDat == null)
            {
                return true;
            }

            return false;
        }
    }
}
