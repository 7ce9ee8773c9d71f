/*
 * Revalidates the target's OPC security-level settings for logged system-architecture feedback.
 * Migrate builds a callback and passes it, together with the feedback item type name and the
 * project path, to ValidationCompatibilityHelpers.MigrateFeedbackItem. The callback acts only on
 * items whose ErrorMessageKey is ERROR_MESSAGE_GREATERTHAN, and then validates three OPCSettings
 * security-level properties of the current target in a single call.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_46088 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        string projectPath;
        
        private ITargetService targetService;
        /// <summary>
        /// Resolved on first use and cached in the field for later accesses.
        /// </summary>
        protected ITargetService TargetService => targetService ??= (DomainServiceLocator.Default.Resolve<ITargetService>());

        public Compatibility_HMI_46088(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            projectPath = currentProjectCachePath;
        }

        public void Migrate()
        {
            string typeName = "SystemArchitectureFeedbackItem";
            List<object> loggingGroupList = new List<object>();
            // Receives one feedback item dictionary at a time; items that lack an Identifier or an
            // ErrorMessageKey fall through without effect.
            Action<IDictionary<string, object>> validate = (feedbackItem) =>
            {
                IDictionary<string, object> identifier = null;
                if (feedbackItem.TryGetValue("Identifier", out identifier) &&
                identifier.TryGetValue("ErrorMessageKey", out string propertyName))
                {
                    if (propertyName == ErrorMessageKeyConstants.ERROR_MESSAGE_GREATERTHAN)
                    {
                        // The target is read live from the service, not from the feedback item, so
                        // every matching item revalidates the same target.
                        var targetObject = TargetService?.Target;
                        if (targetObject != null && targetObject.Properties != null)
                        {
                            // Each path is split on '.' into the segments OPCSettings and the
                            // setting name for a nested lookup.
                            IProperty secLevelToWrite = targetObject.Properties.GetProperty("OPCSettings.SecurityLevelForRead".Split('.'));
                            IProperty secLevelToBrowse = targetObject.Properties.GetProperty("OPCSettings.SecurityLevelForBrowse".Split('.'));
                            IProperty secLevelToReadWrite = targetObject.Properties.GetProperty("OPCSettings.SecurityLevelForReadWrite".Split('.'));
                            // Validation runs only when all three properties exist; if any is
                            // missing, the item is skipped.
                            if (secLevelToWrite != null && secLevelToBrowse != null && secLevelToReadWrite != null)
                            {
                                // The three properties are handed to ValidatePropertiesCollection
                                // together in one call.
                                List<IProperty> paramProps = new List<IProperty>() { secLevelToWrite, secLevelToBrowse, secLevelToReadWrite };
                                ((IModelValidate)targetObject).ValidatePropertiesCollection(paramProps);
                            }
                        }
                    }
                }
            };

            // The helper receives the type name, the project cache path and the callback; only
            // items of that type are passed on to the callback.
            ValidationCompatibilityHelpers.MigrateFeedbackItem(typeName, projectPath, validate); 
        }
    }
}
