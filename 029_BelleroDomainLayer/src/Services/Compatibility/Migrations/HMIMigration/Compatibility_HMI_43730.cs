/*
 * Revalidates graphical-object properties that stored validation data flagged with
 * ERROR_MESSAGE_RANGE_GRAPHICAL_OBJECT. Migrate points the screen service at the project path. It
 * then has ValidationCompatibilityHelpers read Validations.dat and invoke a callback for each
 * ScreenFeedbackItem. The callback passes the item's Extension to ValidateErrors, which loads the
 * screen, finds the named model and asks it to validate that single property. Screens loaded along
 * the way sit in one dictionary shared by all callbacks, so each is loaded once and all of them
 * are registered for unload at the end.
 */
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services.Validation;
    using Bellero.DomainLayer.Interfaces.ScreenDesign;
    using Bellero.Infrastructure.Interfaces.Compatibility;
    using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;

    /// <summary>
    /// Ensures that screens that failed to load due to DLL referencing issue creating correct Graphical Object instances are loaded/validated properly.
    /// </summary>
    internal class Compatibility_HMI_43730 : ICompatibilityMigrator
    {
        // Ensures that screens that failed to load due to DLL referencing issue creating correct Graphical Object instances are loaded/validated properly.
        // These screen are not migrated in earlier migration (Compatibility_HMI_43333)
        [NonSerialized]
        private IPropertyValidationManager validator;

        [NonSerialized]
        private IScreenServiceInternal screenService;

        private string projectPath;

        /// <summary>
        /// Resolved from the service locator on first access and cached; stays null, and is retried
        /// next time, when no default locator is set.
        /// </summary>
        protected IPropertyValidationManager Validator
        {
            get
            {
                return this.validator ?? (this.validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());
            }
        }

        /// <summary>
        /// Lazily resolved and cached like Validator; GetScreen and DisposeScreens both go through
        /// it.
        /// </summary>
        protected IScreenServiceInternal ScreenService
        {
            get
            {
                return this.screenService ?? (this.screenService = DomainServiceLocator.Default?.Resolve<IScreenServiceInternal>());
            }
        }

        public Compatibility_HMI_43730(string currentProjectCachePath)
        {
            this.projectPath = currentProjectCachePath;
        }

        public void Migrate()
        {
            // Only feedback items whose Type equals this string reach the callback.
            string feedbackItemType = "ScreenFeedbackItem";

            // Dictionaries to hold migrated data
            IDictionary<int, IScreen> createdScreens = new Dictionary<int, IScreen>();

            // Setting this would return invalid graphical object exceptions
            this.ScreenService?.SetProjectFilePath(this.projectPath);

            // Parse Feedback items to migrate
            Action<IDictionary<string, object>> action = new Action<IDictionary<string, object>>(feedbackItem =>
            {
                IDictionary<string, object> identifier = null;

                // Items with any other error key, or with no Identifier, are ignored without
                // touching any screen.
                if (feedbackItem.TryGetValue("Identifier", out identifier) && identifier.TryGetValue("ErrorMessageKey", out string errorMessageKey) && errorMessageKey == "ERROR_MESSAGE_RANGE_GRAPHICAL_OBJECT")
                {
                    if (feedbackItem.TryGetValue("Extension", out IDictionary<string, object> extension))
                    {
                        this.ValidateErrors(createdScreens, extension);
                    }
                }
            });

            // The helper reads Validations.dat directly from projectPath and calls the action
            // synchronously, so createdScreens is complete when the call returns.
            ValidationCompatibilityHelpers.MigrateFeedbackItem(feedbackItemType, this.projectPath, action);

            // Unloading waits until every feedback item is handled, because one screen can be
            // reused by several items.
            this.DisposeScreens(createdScreens);
        }

        private bool ValidateErrors(IDictionary<int, IScreen> loadedScreens, IDictionary<string, object> extension)
        {
            bool result = true;

            // All four keys must be present; if any is missing the item is skipped.
            if (extension.TryGetValue("ScreenId", out long screenId) && extension.TryGetValue("ModelName", out string modelName) && extension.TryGetValue("PropertyName", out string propertyName) && extension.TryGetValue("PanelType", out string panelType))
            {
                ScreenDesignItemType screenItemType = ScreenDesignItemType.Screen;

                Enum.TryParse(panelType, out screenItemType);

                IScreen screen = this.GetScreen(loadedScreens, screenId, screenItemType);

                if (screen != null)
                {
                    // Searches the screen and its nested property objects, recursing through
                    // PropertyObjects, and takes the first one whose Name matches.
                    var model = screen.DescendantsAndSelf<IPropertyObject>(pObj => pObj.PropertyObjects)?.FirstOrDefault(obj => obj.Name == modelName);

                    if (model != null)
                    {
                        // The property name is a dotted path; for example "Appearance.Color" is
                        // looked up as the segments Appearance then Color.
                        var property = model.Properties.GetProperty(propertyName.Split('.'));

                        if (property != null)
                        {
                            // Models that do not implement IModelValidate are passed over without
                            // validation.
                            var validateModel = model as IModelValidate;

                            validateModel?.ValidatePropertiesCollection(new List<IProperty>() { property });
                        }
                    }
                }
            }

            return result;
        }

        private void DisposeScreens(IDictionary<int, IScreen> screens)
        {
            foreach (KeyValuePair<int, IScreen> screen in screens)
            {
                this.ScreenService?.RegisterCandidateUnload(screen.Value);
            }
        }

        private IScreen GetScreen(IDictionary<int, IScreen> loadedScreens, long screenID, ScreenDesignItemType screenDesignItemType)
        {
            IScreen screen = null;

            int id = (int)screenID;
            // The cache is keyed by the ID narrowed to int.
            loadedScreens.TryGetValue(id, out screen);

            if (screen == null)
            {
                // A null result is not cached, so a later feedback item for the same ID asks the
                // service again.
                screen = this.ScreenService.GetElement(id, screenDesignItemType);

                if (screen != null)
                {
                    loadedScreens.Add(id, screen);
                }
            }

            return screen;
        }
    }
}
