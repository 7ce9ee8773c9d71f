/*
 * Renames one validation error in the project's validations file. Every feedback item whose
 * identifier carries the KanpaiNotSupported error key is given the target-not-supported message
 * key in place. The file is written back once, only when at least one identifier changed.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    [ExcludeFromCodeCoverage]
    internal class Compatibility_HMIIMG_3374 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Public Constructors
        public Compatibility_HMIIMG_3374(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Migrates this instance.
        /// </summary>
        public void Migrate()
        {
            // A null result means there is no readable validations file, so there is nothing to
            // migrate.
            var validatorData = this.ScreenMigrator.Read(DomainConstants.Validation.ValidationsFileName);
            if (validatorData == null)
            {
                return;
            }

            bool isMigrated = false;
            var validatorFeedbackItems = new object();
            if (validatorData.TryGetValue(DomainConstants.Validation.FeedbackItemsKey, out validatorFeedbackItems))
            {
                // Only a List<object> of feedback items is scanned; other shapes leave the file
                // unchanged.
                var validatorFeedbackItemsList = validatorFeedbackItems as System.Collections.Generic.List<object>;
                if (validatorFeedbackItemsList != null)
                {
                    foreach (var item in validatorFeedbackItemsList)
                    {
                        var feedbackItem = item as IDictionary<string, object>;
                        if (feedbackItem != null)
                        {
                            IDictionary<string, object> identifier = null;
                            // The error key is compared with an exact, case-sensitive string
                            // compare; items without an identifier dictionary or an error key are
                            // skipped.
                            if (feedbackItem.TryGetValue(DomainConstants.Validation.IdentifierKey, out identifier) && identifier.TryGetValue(DomainConstants.Validation.ErrorKey, out string errorKey) && errorKey == BuildValidationErrorMessages.KanpaiNotSupported)
                            {
                                identifier[DomainConstants.Validation.ErrorKey] = "BUILD_ERROR_MESSAGE_TARGET_NOT_SUPPORTED";
                                isMigrated = true;
                            }
                        }
                    }
                }
            }

            // Replaces the file if modified.
            if (isMigrated)
            {
                // A single write after the loop covers every renamed identifier.
                this.ScreenMigrator.Write(DomainConstants.Validation.ValidationsFileName, validatorData);
            }
        }

        #endregion Public Methods
    }
}
