using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.Logging;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Infrastructure;
using System.Collections;
using Bellero.DomainLayer.Helpers;
using WPFLocalizeExtension.Engine;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Recipe
{
    /// <summary>
    /// The Abstract class scenerio data model
    /// </summary>
    internal abstract class RecipeDataModel : DataModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeDataModel"/> class.
        /// </summary>
        protected RecipeDataModel(IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeDataModel"/> class.
        /// </summary>
        protected RecipeDataModel(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
        }

        /// <summary>
        /// FromDictionary function.
        /// We need new Properties when Recipe generated from HEAD and PDM.
        /// </summary>
        /// <param name="data">Data dictionary of property</param>
        /// <param name="propFactory">Property Factory of this model</param>
        /// <returns>List of Property object</returns>
        public IList<IProperty> FromDictionaryHelper(IDictionary<string, object> data, IPropertyFactory propFactory)
        {
            // Defaults with a non-null value are serialized first and the stored data is merged
            // over them, so stored values extend or override the defaults.
            var tmpData = new List<object>();
            if (Properties?.Defaults != null)
            {
                // The flag is static and shared, so it is reset in finally; an exception in
                // GetSaveDictionary would otherwise leave it on for every later save.
                try
                {
                    // 기본값도 LOV Edit Case에서는 표시되도록 Option을 In-CODE에서 사용하도록 변경
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                    foreach (var p in Properties.Defaults.Where(x => x.Value != null))
                    {
                        tmpData.Add(p.GetSaveDictionary());
                    }
                }
                finally
                {
                    // 기본값도 LOV Edit Case에서는 표시되도록 Option을 In-CODE에서 사용하도록 변경
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }


            IList<object> targetList = null;
            // If the data has no "Properties" list, the result is built from the defaults alone;
            // an empty defaults set then yields an empty list.
            if (data.TryGetValue("Properties", out targetList))
            {
                Helpers.Common.MergeData(tmpData, targetList);
            }
            // The merged list is wrapped in a new dictionary under "Properties", and keys in data
            // other than "Properties" are not passed on to the factory.
            return propFactory.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", tmpData } });
        }

        /// <summary>
        /// Retun list of errors
        /// </summary>
        /// <returns>List of errors</returns>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            var returnList = new List<IFeedbackItem>();

            // Without CanValidateModel the method returns an empty list, even when errors are
            // already cached.
            if (CanValidateModel())
            {
                // SKIP VALIDATION 중에서 error collection에 담겨 있는 것일 경우, 에러 반환
                // Recursive call이 수행된 상황일 수 있어, 아직 skip이 풀리지 않은 경우도 있음.
                foreach (var target in errors.Keys)
                {
                    // A key still marked as skipped may be mid-way through a recursive validation,
                    // so its cached errors are reported instead of running validation again.
                    if (CanSkipValidation(target))
                    {
                        var exist = GetExistingErrors(target);

                        if (exist != null)
                        {
                            returnList.AddRange(exist);
                        }
                    }
                    else
                    {
                        var errs = GetPropertyErrors(target);
                        // A null result is stored as an empty list so the key's cached entry is
                        // replaced rather than kept stale.
                        UpdateValidationResults(target, errs ?? new List<IFeedbackItem>(), true);

                        // Validation Error 없을 경우 <-> Validation이 수행 되지 않았을 수 있음.
                        if (errors.ContainsKey(target))
                        {
                            var propErrs = errors[target];
                            if (propErrs != null)
                            {
                                returnList.AddRange(propErrs);
                            }
                        }
                    }
                }

                foreach (var validateTarget in ValidateTargets)
                {
                    var prop = validateTarget as IProperty;

                    // A target that is not an IProperty gives a null name here, and
                    // CanSkipValidation receives null.
                    if (CanSkipValidation(prop?.Name))
                    {
                        continue; // Validation 제외
                    }

                    // Ingedient류의 Coldata는 PropertyChanged에 Notify되지 않아
                    // 하나로 사용되는 것이 원칙임.
                    // 속성명과 동일한 에러를 obj명으로 찾아 보충.
                    if (prop != null) // Lazy loading을 통해서 "Value"를 열어볼 수는 없는 상황이라, "Name"으로 시도.
                    {
                        // Errors are looked up by the property name because the value cannot be
                        // opened here under lazy loading.
                        returnList.AddRange(GetPropertyErrors(prop.Name));
                    }

                    returnList.AddRange(validateTarget.GetErrors());
                }
            }

            return returnList;
        }

        /// <summary>
        /// Method responsible for retrieving all the errors associated with a property
        /// </summary>
        /// <param name="propertyName">Property Name.</param>
        /// <returns>List of errors associated with property.</returns>
        protected override IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            var returnList = new List<IFeedbackItem>();

            if (CanValidateModel())
            {
                // An empty or null name throws only while validation is enabled; otherwise an
                // empty list is returned first.
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentNullException(nameof(propertyName));
                }

                if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
                {
                    returnList.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, this.Name, x => this.CreateFeedbackItem(nameof(this.Name), x)));
                }

                // A dotted name such as "A.B" is split into a path to reach a nested property.
                var property = Properties.GetProperty(propertyName.Split('.'));

                // A property whose value is an IBinding is not validated, and its results are not
                // cached under this name.
                if (property != null && !(property.Value is IBinding))
                {
                    UpdatePropertyErrors(this, returnList, property);
                    UpdateValidationResults(propertyName, returnList, true);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Validate property with specified property name.
        /// </summary>
        /// <param name="propertyName"> Property name to validate.</param>
        /// <returns>List of Error</returns>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            List<IFeedbackItem> returnList = new List<IFeedbackItem>();

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
            {
                returnList.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, this.Name, x => this.CreateFeedbackItem(nameof(this.Name), x)));
            }
            else
            {
                // Unlike GetPropertyErrors, only top-level properties are found here, because the
                // full name is matched without splitting on dots.
                IProperty property = Properties.FirstOrDefault(prop => prop.Name == propertyName);

                if (property != null && !(property.Value is IBinding))
                {
                    // The recipe and its property set are passed as context so that validators can
                    // check one property against the others.
                    var validationParameter = new Dictionary<string, object>();
                    validationParameter.Add("Recipe", this);
                    validationParameter.Add(nameof(this.Properties), this.Properties);
                    UpdatePropertyErrors(this, returnList, property, validationParameter);
                }
            }
            // The name is marked as skipped after every call, including the Name branch and when
            // no property matches.
            SkipValidation(propertyName);
            return returnList;
        }
    }

    internal class RecipeFamilyObservableCollection : DataModelObservableCollection<IRecipeFamilyInternal>
    {
    }

    [Serializable]
    internal class RecipeGroupObservableCollection : DataModelObservableCollection<IRecipeGroup>
    {
    }
}
