/*
 * Resets the group id of user-group feedback items in the project's validations file that carry
 * the maximum user group count error. ScreenMigrator reads the file into a dictionary. The
 * FeedbackItems list is scanned, and each matching item's extension is edited in place. The file
 * is written back once, only when at least one item changed.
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
    internal class Compatibility_HMIIMG_3043 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Private Fields

        private const string RECIPE_COUNT = "RecipeCount";

        #endregion Private Fields

        #region Protected Properties
        [System.NonSerialized]
        private IPropertyValidationManager validator;
        /// <summary>
        /// The validation manager is resolved lazily from DomainServiceLocator on first access and
        /// cached; it stays null when no default locator exists.
        /// </summary>
        protected IPropertyValidationManager Validator => validator ?? (validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());

        #endregion Protected Properties

        #region Public Constructors
        public Compatibility_HMIIMG_3043(string currentProjectCachePath)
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
            // A null result means the validations file could not be read, and the migration stops
            // without writing.
            var validatorData = this.ScreenMigrator.Read(DomainConstants.Validation.ValidationsFileName);
            if (validatorData == null)
            {
                return;
            }

            bool isMigrated = false;
            var validatorFeedbackItems = new object();
            // The out argument replaces the placeholder object, so only the stored value is used.
            if (validatorData.TryGetValue(DomainConstants.Validation.FeedbackItemsKey, out validatorFeedbackItems))
            {
                // Only a List<object> of feedback items is processed; any other type skips the
                // whole migration.
                var validatorFeedbackItemsList = validatorFeedbackItems as System.Collections.Generic.List<object>;
                if (validatorFeedbackItemsList != null)
                {
                    foreach (var item in validatorFeedbackItemsList)
                    {
                        var feedbackItem = item as IDictionary<string, object>;
                        if (feedbackItem != null)
                        {
                            // An item must have the user group feedback type and an identifier
                            // whose error is the maximum user group count; items missing either
                            // are left alone.
                            if (feedbackItem.TryGetValue(DomainConstants.Validation.TypeKey, out string type) && type == DomainConstants.Validation.UserGroupFeedbackItemType)
                            {
                                IDictionary<string, object> identifier = null;
                                if (feedbackItem.TryGetValue(DomainConstants.Validation.IdentifierKey, out identifier) && identifier.TryGetValue(DomainConstants.Validation.ErrorKey, out string errorKey) && errorKey.Equals(BuildValidationErrorMessages.MaxUserGroupCount))
                                {
                                    IDictionary<string, object> extension;
                                    // The group id is overwritten only when the extension already
                                    // contains that key; no key is ever added.
                                    if (feedbackItem.TryGetValue(DomainConstants.Validation.ExtensionKey, out extension) && extension.ContainsKey(DomainConstants.Validation.GroupIdKey))
                                    {
                                        // The value is set to 0 (invaild info) because we do not know the original user group
                                        // It will show information on project open
                                        // If user open it they will get information about the editing error
                                        extension[DomainConstants.Validation.GroupIdKey] = 0L;
                                        // The value is stored as a long, the same numeric type
                                        // used by JSON-read values.
                                        isMigrated = true;
                                    }
                                }
                            }
                        }
                    }

                    // Replaces the file if modified.
                    if (isMigrated)
                    {
                        // Written only inside the list branch, so a file without a feedback list
                        // is never rewritten.
                        this.ScreenMigrator.Write(DomainConstants.Validation.ValidationsFileName, validatorData);
                    }
                }
            }
        }

        #endregion Public Methods
    }
}
