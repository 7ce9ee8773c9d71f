namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Language;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services.Compatibility.Migrations;
    using Bellero.Infrastructure.Interfaces.Compatibility;

    /// <summary>
    /// Compatibility Migration for removing the valid char dialog validation feedback items. Forces the validation and moves the unhandled characters to the message and invokes validation.
    /// </summary>
    internal class Compatibility_HMI_45165 : ICompatibilityMigrator
    {
        public Compatibility_HMI_45165(string currentProjectCachePath)
        {
        }

        private ITargetService targetService;

        protected ITargetService TargetService
        {
            get
            {
                return this.targetService ?? (this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>());
            }
        }

        /// <summary>
        /// Performs the Migration.
        /// </summary>
        public void Migrate()
        {
            /* Removal of indirect reference to models in Target.json due to inconsistent handling of invalid chars
             * Addressed by removing the ERROR_INVALIDCHARACTERS feedbackitem created by HMI.
             * And the migration code forces the validation and moves the unhandled characters to the message and invokes validation.
             */
            var feedbacks = this.TargetService?.GetFeedbackItemsByType(FeedbackItemType.LanguageText).OfType<LanguageTextFeedbackItem>();
            // If no target service is available, feedbacks is null and the migration does nothing.
            if (feedbacks != null)
            {
                foreach (var item in feedbacks)
                {
                    if (item.Identifier?.ErrorMessageKey == "ERROR_INVALIDCHARACTERS")
                    {
                        ILanguageText languagetext = this.TargetService?.LanguageService?.GetLanguageText(item.TextID);
                        ITextDefine regionText = languagetext?.Texts?.FirstOrDefault(x => x.RegionId == item.RegionID);
                        // Empty texts are skipped, since they cannot contain invalid characters.
                        if (regionText != null && !string.IsNullOrEmpty(regionText.Text))
                        {
                            // Texts that do not implement IValidate cannot take errors and are
                            // skipped.
                            if (!(regionText is IValidate validate))
                            {
                                continue;
                            }

                            string propertyName = item.PropertyName;
                            var errors = new List<IFeedbackItem>();
                            errors.Add(new LanguageTextFeedbackItem(new ErrorIdentifier(Interface.ErrorLevels.Error, item.Identifier?.ErrorMessageKey, string.Empty), item.RegionID, item.TextID, item.PropertyName));
                            validate.AddError(propertyName, errors);
                        }
                    }
                }
            }
        }
    }
}
