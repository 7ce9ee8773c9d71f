/*
 * Manages the user-management security settings as a property collection whose defaults come from
 * the target's SecuritySettings property group. SetProperties replaces the collection and
 * validates it. SetPropertyValue assigns one value and validates it through the SettingsValidator
 * functions, passing this model and the property collection as parameters. Errors become
 * SettingsFeedbackItems keyed by the property's full name. GetDependentProperties names the
 * properties to revalidate when an Enable switch changes. Dependency lookups match properties by
 * short Name, whereas ValidateProperty matches them by full name.
 */
using System;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services.UserManagement;
using Bellero.ScriptServices.Interfaces;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.UserManagement
{
    internal sealed class Settings : DataModel, ISettings
    {
        /// <summary>
        /// Supplies the target whose default properties seed Properties.Defaults.
        /// </summary>
        private ITargetService mTargetService;

        public Settings(IScriptAccessService scriptService, IEventPublisher publisher, ITargetService service)
            : base(scriptService, publisher)
        {
            NameSupported = false;
            Type = "Settings";
            mTargetService = service;
        }

        public override void SetProperties(IPropertyCollection collection)
        {
            // Get down values from default view setting.
            Properties.Defaults = GetDefaultPropeties();

            // Defaults are assigned before this check, so a null collection still refreshes them
            // but leaves the current properties untouched.
            if (null == collection)
            {
                return;
            }

            // The incoming properties replace the old ones wholesale; the validation list is then
            // rebuilt and the collection validated.
            Properties.Clear();
            foreach (IProperty prop in collection)
            {
                Properties.Add(prop);
            }

            UpdateValidatePropertyList(Properties);
            ValidatePropertiesCollection(Properties);
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Equals(object, object) returns false early when the value is unchanged, and no
            // validation runs in that case.
            if (Equals(property.Value, value))
            {
                return false;
            }

            var parameters = new Dictionary<string, object>();
            parameters.Add("UserManagement", this);
            parameters.Add("Properties", Properties);
            var errs = new List<IFeedbackItem>();
            // The value is assigned before validation, so it stays set even when errors are found.
            // The return value only reports whether validation produced no errors.
            property.Value = value;
            UpdatePropertyErrors(this, errs, property, parameters);
            UpdateValidationResults(property.GetFullName(), errs, true);

            return !errs.Any();
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new SettingsFeedbackItem(errorIdentifier, propertyName);
        }

        protected override List<string> GetDependentProperties(string propertyName)
        {
            // The changed property's own full name comes first, followed by any dependents. Names
            // not found in Properties are left out.
            var dependentProperties = new List<string>();

            var currentPropertyFullName = GetPropertyFullName(propertyName);
            if (!string.IsNullOrEmpty(currentPropertyFullName))
            {
                dependentProperties.Add(currentPropertyFullName);
            }

            // Any other property name adds no dependents.
            switch (propertyName)
            {
                // Enable adds AutoLogoutTime, AutoLogoutNavigationID, PasswordExpirationPeriod,
                // LockoutNumber, UnlockLevel and UnlockTime.
                case "Enable":
                    dependentProperties.AddRange(GetEnableDependentProperties());
                    break;
                case "EnablePasswordExpiration":
                    dependentProperties.AddRange(GetEnablePasswordExpirationDependentProperties());
                    break;
                case "EnableLockout":
                    dependentProperties.AddRange(GetEnableLockoutDependentProperties());
                    break;
            }

            return dependentProperties;
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Cast throws if an item of type Settings is not a SettingsFeedbackItem.
            return TargetService?.GetFeedbackItemsByType(FeedbackItemType.Settings)
                ?.Cast<SettingsFeedbackItem>()
                .Where(item => item.PropertyName == propertyName)
                ?? base.GetExistingErrors(propertyName);
        }


        private IEnumerable<IProperty> GetDefaultPropeties()
        {
            // Takes the first default property named "SecuritySettings" and uses its value only if
            // it is an IPropertyCollectionCore; otherwise the returned collection is empty.
            var security = mTargetService.Target.DefaultProperties()
                .FirstOrDefault(x => x.Name == "SecuritySettings")?.Value as IPropertyCollectionCore;
            var collection = new PropertyCollection();
            if (security != null)
            {
                // Copies 15 named security properties in this order.
                collection.Add(security.GetProperty("Enable"));
                collection.Add(security.GetProperty("Mode"));
                collection.Add(security.GetProperty("AutoPopupDialog"));
                collection.Add(security.GetProperty("ShowSecurityIcon"));
                collection.Add(security.GetProperty("EnableAutoLogout"));
                collection.Add(security.GetProperty("AutoLogoutTime"));
                collection.Add(security.GetProperty("AutoLogoutNavigationID"));
                collection.Add(security.GetProperty("EnablePasswordExpiration"));
                collection.Add(security.GetProperty("PasswordExpirationPeriod"));
                collection.Add(security.GetProperty("EnableLockout"));
                collection.Add(security.GetProperty("LockoutNumber"));
                collection.Add(security.GetProperty("UnlockLevel"));
                collection.Add(security.GetProperty("UnlockTime"));
                collection.Add(security.GetProperty("PasswordManagement"));
                collection.Add(security.GetProperty("PasswordComplexity"));
            }

            return collection;
        }


        /// <summary>
        /// Collects the full names of the auto-logout properties plus the dependents of both the
        /// password-expiration and lockout switches.
        /// </summary>
        private IList<string> GetEnableDependentProperties()
        {
            var dependentProperties = new List<string>();

            var propertyName = GetPropertyFullName("AutoLogoutTime");
            if (!string.IsNullOrEmpty(propertyName))
            {
                dependentProperties.Add(propertyName);
            }

            propertyName = GetPropertyFullName("AutoLogoutNavigationID");
            if (!string.IsNullOrEmpty(propertyName))
            {
                dependentProperties.Add(propertyName);
            }

            // Enable therefore also covers every property that the two nested switches depend on.
            dependentProperties.AddRange(GetEnablePasswordExpirationDependentProperties());
            dependentProperties.AddRange(GetEnableLockoutDependentProperties());
            return dependentProperties;
        }

        private IList<string> GetEnableLockoutDependentProperties()
        {
            var dependentProperties = new List<string>();

            var propertyName = GetPropertyFullName("LockoutNumber");
            if (!string.IsNullOrEmpty(propertyName))
            {
                dependentProperties.Add(propertyName);
            }

            propertyName = GetPropertyFullName("UnlockLevel");
            if (!string.IsNullOrEmpty(propertyName))
            {
                dependentProperties.Add(propertyName);
            }

            propertyName = GetPropertyFullName("UnlockTime");
            if (!string.IsNullOrEmpty(propertyName))
            {
                dependentProperties.Add(propertyName);
            }

            return dependentProperties;
        }

        private IList<string> GetEnablePasswordExpirationDependentProperties()
        {
            var dependentProperties = new List<string>();

            var propertyName = GetPropertyFullName("PasswordExpirationPeriod");
            if (!string.IsNullOrEmpty(propertyName))
            {
                dependentProperties.Add(propertyName);
            }

            return dependentProperties;
        }

        private string GetPropertyFullName(string propertyName)
        {
            // Returns null when there is no collection or no property with this short Name;
            // callers skip null or empty results.
            var properties = Properties;
            if (properties == null)
            {
                return null;
            }

            var property = properties.FirstOrDefault(prop => prop.Name == propertyName);
            if (property == null)
            {
                return null;
            }

            return property.GetFullName();
        }

        /// <summary>
        /// Fetches the SettingsValidator function table on each call.
        /// </summary>
        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return SettingsValidator.GetAllValidationFunctions();
        }

        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                // Prefers a validator from the Validator service and falls back to this model's
                // GetValidator.
                var validator = Validator?.GetValidator(propertyObject, validateProperty) ?? GetValidator(propertyObject, validateProperty);

                // Values wrapped in an IValueContainer are validated by their Data, and other
                // values are passed as they are. The parameters are wrapped read-only.
                var errors = Validator?.ValidateWithParameters(propertyObject, validateProperty, (validateProperty.Value as IValueContainer)?.Data ?? validateProperty.Value, new ReadOnlyDictionary<string, object>(parameter), validator);
                // When there is no Validator or no result, no errors are added.
                if (errors == null)
                {
                    return;
                }

                errors.ForEach(error =>
                {
                    // Each error becomes a SettingsFeedbackItem named by the property's full name.
                    errs.Add(CreateFeedbackItem(validateProperty.GetFullName(), error));
                });
            }
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            List<IFeedbackItem> errs = new List<IFeedbackItem>();
            // This lookup is by full name, which matches the keys used for feedback items and
            // dependents.
            IProperty property = this.Properties?.FirstOrDefault(prop => prop.GetFullName() == propertyName);
            if (property != null)
            {
                // Bound values are not revalidated; instead, the errors already recorded in the
                // errors dictionary under this name are returned.
                if (property.Value is Interface.Models.Binding.IBinding)
                {
                    errors.TryGetValue(propertyName, out errs);
                }
                else
                {
                    // Other values get the same UserManagement and Properties parameters that
                    // SetPropertyValue passes.
                    var parameter = new Dictionary<string, object>();
                    parameter.Add("UserManagement", this);
                    parameter.Add("Properties", Properties);
                    UpdatePropertyErrors(this, errs, property, parameter);
                }
            }
            this.SkipValidation(propertyName);
            return errs;
        }
    }
}
