/*
 * Handles how the master screen's property values are updated and validated. The
 * UpdatePropertyValue overloads form a chain: copying from a source object leads to the name-based
 * update, which leads to the property-based update. Bindings and IPropertyValue instances are
 * assigned to a cloned property's Value. Plain values are written through the target's property
 * collection or into an existing value container. Script-backed operations run only when the
 * screen's Script defines a function of that name. ValidateProperty picks a validator by property
 * name, and every path calls SkipValidation before it returns its feedback list.
 */
using System;
using Bellero.SharedInterfaces.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Utilities;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    #region Master Screen Class Declaration

    /// <summary>
    /// Domain object that holds Master Screen meta data
    /// </summary>
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {
        #region Methods

        /// <summary>
        /// Locks down a system object so it can't be moved, removed or given children, and flags it
        /// as system. This happens only when the argument is also an IPropertyObject, because its
        /// Name decides whether its properties stay editable (membership in
        /// NavigationConst.EditableSystemObjects). A null argument or one of another type is left
        /// untouched.
        /// </summary>
        private static void SetChildGraphicObjectProperties(ISystemProperties systemProperties)
        {
            if(systemProperties != null)
            {
                var propertyObject = systemProperties as IPropertyObject;
                if(propertyObject != null)
                {
                    systemProperties.IsMovable = false;
                    systemProperties.IsRemovable = false;
                    systemProperties.IsSystem = true;
                    systemProperties.IsPropertiesEditable = NavigationConst.EditableSystemObjects.Contains
                        (propertyObject.Name);
                    systemProperties.CanUserAddChildren = false;
                }
            }
        }

        /// <summary>
        /// A null list is ignored and the existing defaults are kept. Otherwise the given list
        /// replaces Properties.Defaults as a whole.
        /// </summary>
        private void AddProperties(IList<IProperty> props)
        {
            if(props == null)
            {
                return;
            }

            Properties.Defaults = props;
        }

        /// <summary>
        /// UpdatePropertyAndValue may return null, and in that case the original property is
        /// returned. Callers therefore get back a non-null property whenever they pass one in.
        /// </summary>
        private IProperty CloneProperty(IProperty targetProperty)
        {
            var clonedProperty = UpdatePropertyAndValue(targetProperty);
            targetProperty = clonedProperty ?? targetProperty;
            return targetProperty;
        }

        /// <summary>
        /// Only an exact match with this screen's MasterScreenType selects the child layout. A
        /// null, empty or different parent type falls back to the parent layout.
        /// </summary>
        private void DecideParentOrChildLayout(string parentMasterType)
        {
            if(string.IsNullOrEmpty(parentMasterType) || parentMasterType != MasterScreenType)
            {
                ChangeToParentLayout();
                return;
            }

            if(parentMasterType == MasterScreenType)
            {
                ChangeToChildLayout();
            }
        }

        /// <summary>
        /// Reads three values from the NavigationSwitch property. The label is the Value of the
        /// collection's first entry, or null when NavigationSwitch is not a PropertyCollectionCore.
        /// The cast to int requires the security level entry to hold a boxed int, so a null or
        /// other value there throws. The icon path is null when its entry is missing.
        /// </summary>
        private void GetLabelIconSecurityLevelProperties(out object label, out string iconPath, out int securityLevel,
                                                         IPropertyObject propertyObject)
        {
            var navigationSwitchProperty =
                propertyObject.Properties["NavigationSwitch"] as PropertyCollectionCore;

            object navigationLabelValue = (navigationSwitchProperty != null)
                                              ? navigationSwitchProperty[0]?.Value
                                              : null;

            label = navigationLabelValue;

            var securityLevelIconPath = new StringBuilder();
            // Nested properties are addressed by a ';'-separated path, so this builds
            // "NavigationSwitch;SecurityLevel".
            securityLevelIconPath.Append("NavigationSwitch").Append(';').Append("SecurityLevel");
            securityLevel = (int) propertyObject.Properties[securityLevelIconPath.ToString()];

            // Clearing lets the same builder produce the second path,
            // "NavigationSwitch;IconPathInfo;IconPath".
            securityLevelIconPath.Clear();
            securityLevelIconPath.Append("NavigationSwitch").Append(';').Append("IconPathInfo").Append(';').Append(
                "IconPath");
            iconPath = propertyObject.Properties[securityLevelIconPath.ToString()]?.ToString();
        }

        /// <summary>
        /// The script receives this screen and the navigation type. The result is null when the
        /// script lacks the function or returns nothing; otherwise it is the wrapped table of the
        /// script's result.
        /// </summary>
        private IDictionary<string, object> GetNavigationSwitchData(int navigationType)
        {
            if(Script.ContainsKey("GetNavigationSwitchData"))
            {
                var dynamicData = Script.Invoke("GetNavigationSwitchData", new object[] { this, navigationType });
                return dynamicData?.GetWrappedTable();
            }

            return null;
        }

        public void UpdatePropertyValue(IPropertyObject target, IPropertyObject source, string propertyName)
        {
            // Nothing happens when the source, its Properties or the named property is missing.
            // Otherwise the source property's current value is copied onto the target by name.
            var templateProperty = source?.Properties?.GetProperty(propertyName);

            if(templateProperty != null)
            {
                UpdatePropertyValue(target, propertyName, templateProperty.Value);
            }
        }

        public void UpdatePropertyValue(IPropertyObject target, string propertyName, object value)
        {
            // Still the properties are referenced to PropertyCollection class Ex: target.Properties[propertyName] while updating.
            // Hence the "target.Properties" exist in all the levels and will be updated to attribute point in the end.
            target?.Properties?.RefreshDefaults();

            // If the target has no property with this name, both branches below are skipped and no
            // update happens.
            IProperty targetProperty = target.Properties.GetProperty(propertyName);
            var binding = value as IBinding;

            // When setting a binding to a property, we don't have to create another instance.
            // Binding is a type of property value, so we only need to assign binding to the value field.
            // That's why we are updating the value directly without creating a new instance, like we are doing when we update a property.
            // Omitting the creation of a new instance is important for being able to keep out clear property bindings in binding manager.
            if(targetProperty != null && binding != null)
            {
                // The caller's binding instance is stored as is on the cloned property.
                targetProperty = CloneProperty(targetProperty);
                // The return keeps a binding out of the general path, so it is never written
                // through the collection indexer or into a value container.
                targetProperty.Value = binding;
                return;
            }

            if(targetProperty != null)
            {
                UpdatePropertyValue(target, targetProperty, value, propertyName);
            }
        }

        public void UpdatePropertyValue(IPropertyObject target, IProperty targetProperty, object value, string propertyName)
        {
            var propertyValue = value as IPropertyValue;
            // Cloning happens before any assignment, so every change below lands on the cloned
            // property and not on the one passed in.
            targetProperty = CloneProperty(targetProperty);
            if(propertyValue != null)
            {
                // An IPropertyValue replaces the clone's Value wholesale instead of being treated
                // as raw data.
                targetProperty.Value = propertyValue;
                return;
            }

            // When target != null, it's not a nested property value change,
            // but a property value change...
            // so we need to update the property of the target directly
            // Please note: The index operator should never be used on object itself like
            // ((IPropertyCollection)target)[propertyName] = value;
            // because this might change the value of a shared property collection!
            // target.Properties is always a cloned IPropertyCollection, so it that is safe!
            if(target != null && !(value is IPropertyCollectionCore))
            {
                target.Properties[propertyName] = value;
            }
            // .. otherwise it's a property value change,.
            // and we need to update the property value implicitly...
            else
            {
                // This branch is reached when there is no target or when the value is itself a
                // property collection. If the property's Value is not an IValueContainer, the
                // value is dropped without any error.
                var valueContainer = targetProperty.Value as IValueContainer;

                if(valueContainer != null)
                {
                    valueContainer.Data = value;
                }
            }
        }

        public void UpdateScreenIdProperty(int oldScreenId, int newScreenId)
        {
            // This is a no-op unless the screen script defines UpdateScreenIdProperty. The script
            // gets this screen plus the old and new ids.
            if(Script.ContainsKey("UpdateScreenIdProperty"))
            {
                Script.Invoke("UpdateScreenIdProperty", new object[] { this, oldScreenId, newScreenId });
            }
        }

        public void UpdateScreenProperties(string propertyName,dynamic value,int screenId)
        {
            // The dynamic value is passed to the script untouched, together with this screen, the
            // property name and the screen id.
            if(Script.ContainsKey("UpdateScreenProperties"))
            {
                Script.Invoke("UpdateScreenProperties", new object[] { this, propertyName, value, screenId });
            }
        }
        #endregion Methods

        #region Screen Body Validation

        protected override IFeedbackItem CreateFeedbackItem(string propertyName,
                                                            ErrorIdentifier errorIdentifier)
        {
            // Feedback from this screen always carries the screen's own Id and Type, with 0 and an
            // empty string in the remaining positions.
            return new ScreenFeedbackItem(errorIdentifier, Id, 0, string.Empty, propertyName, Type);
        }

        /// <summary>
        /// Header and footer settings depend on each other. A change to any of EnableHeader,
        /// EnableFooter, HeaderHeight or FooterHeight yields ["HeaderHeight", "FooterHeight"], so
        /// both heights are revalidated. Any other name yields a one-element list holding just that
        /// name.
        /// </summary>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            var dependentProperties = new List<string>();
            if (propertyName == "EnableHeader" ||
                propertyName == "EnableFooter" ||
                propertyName == "HeaderHeight" ||
                propertyName == "FooterHeight")
            {
                dependentProperties.Add("HeaderHeight");
                dependentProperties.Add("FooterHeight");
            }
            else
            {
                dependentProperties.Add(propertyName);
            }
            return dependentProperties;
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // A null or empty name is rejected before any lookup.
            if(string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            var errs = new List<IFeedbackItem>();

            if(propertyName == nameof(PropertyObjects))
            {
                // The object list is validated under the "ScreenObjects" rule for this runtime
                // class name. A null result, including when no Validator is set, counts as no
                // errors.
                var errors = Validator?.Validate(GetType().Name, "ScreenObjects", this);

                if(errors == null)
                {
                    SkipValidation(propertyName);
                    return errs;
                }

                errors.ForEach(
                    error =>
                        errs.Add(new ScreenFeedbackItem(error, Id, 0, string.Empty, propertyName, Type)));
                // SkipValidation is called on every return path once that property has been
                // handled.
                SkipValidation(propertyName);
                return errs;
            }

            // The Name check uses an ordinal comparison, so a name that differs only in case falls
            // through to the general property path.
            if(string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
            {
                errs.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name,
                                                            x => new ScreenFeedbackItem(x, Id, 0, string.Empty,
                                                                                        propertyName, Type)));
                SkipValidation(propertyName);
                return errs;
            }

            // Unknown property names, and properties whose value is a binding, produce no
            // feedback.
            var propertyChanged =
                Properties.FirstOrDefault(prop => prop.Name == propertyName);

            if(propertyChanged == null || propertyChanged.Value is IBinding)
            {
                SkipValidation(propertyName);
                return errs;
            }

            // The header and footer values, plus the vertical resolution of the selected target
            // resolution as TargetHeight, are handed to the property rules as extra context. This
            // lets a rule check one property against the others.
            var additionalPropertyValues = new Dictionary<string, object>
                                               {
                                                   {
                                                       "EnableHeader",
                                                       Properties["EnableHeader"]
                                                   },
                                                   {
                                                       "EnableFooter",
                                                       Properties["EnableFooter"]
                                                   },
                                                   {
                                                       "HeaderHeight",
                                                       Properties["HeaderHeight"]
                                                   },
                                                   {
                                                       "FooterHeight",
                                                       Properties["FooterHeight"]
                                                   },
                                                   {
                                                        "TargetHeight",
                                                        SelectedTargetResolution.ResolutionY
                                                   }
                                               };

            // The feedback items found are appended to errs, which is then returned.
            UpdatePropertyErrors(this, errs, propertyChanged, additionalPropertyValues);

            SkipValidation(propertyName);
            return errs;
        }

        #endregion Screen Body Validation
    }

    #endregion
}
