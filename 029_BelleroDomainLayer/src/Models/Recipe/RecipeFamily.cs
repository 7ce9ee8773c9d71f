/*
 * Models a recipe family. Label and Description live in the inherited property collection, the ID
 * in a field, and the recipe groups in an owned observable collection. FromDictionary rebuilds
 * properties from stored data combined with the defaults. GetSaveDictionary writes them back out
 * together with each group's own save dictionary. SetPropertyValue and ValidateProperty run the
 * base validators with the family and its properties as context and record family-level feedback
 * keyed by the family ID. Disposal disposes every group and leaves the family without a group
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Recipe
{
    [Serializable]
    internal sealed class RecipeFamily : RecipeDataModel, IRecipeFamilyInternal
    {
        private RecipeGroupObservableCollection groups;
        private IRecipeFactory recipeFactory;

        public RecipeFamily(IRecipeFactory recipeFactory, IScriptAccessService scriptService, Interface.IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            this.Type = "RecipeFamily";
            groups = new RecipeGroupObservableCollection();
        }

        /// <summary>
        /// Same as the other constructor except that the defaults list is handed to the base.
        /// </summary>
        public RecipeFamily(IEnumerable<IProperty> defaults, IRecipeFactory recipeFactory, IScriptAccessService scriptService, Interface.IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            this.Type = "RecipeFamily";
            groups = new RecipeGroupObservableCollection();
        }

        public string Description
        {
            get { return Properties["Description"].ToString(); }
            set
            {
                Properties["Description"] = value;
                OnPropertyChanged("Description");
            }
        }

        public override string FeedbackItemIdentifier
        {
            get
            {
                // Family-level identifier with zeros and an empty string in the other slots; for
                // ID 7 it yields "RecipeFamily_0_7_0_", since the enum value formats as its name.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}_{4}", FeedbackItemType.RecipeFamily, 0, this.ID, 0, string.Empty);
            }
        }

        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.RecipeFamily;
            }
        }

        public IEnumerable<IRecipeGroup> Groups
        {
            get { return groups; }
        }

        private int _id;

        /// <summary>
        /// The ID is kept in a field and set through the base SetProperty rather than stored in
        /// Properties; GetSaveDictionary writes it under its own key.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { SetProperty(ref this._id, value); }
        }

        public string Label
        {
            get { return Properties["Label"].ToString(); }
            set
            {
                Properties["Label"] = value;
                OnPropertyChanged("Label");
            }
        }

        public override int ModelId
        {
            get { return this.ID; }
        }

        public object Clone()
        {
            // The as cast yields null when the factory returns anything other than a RecipeFamily.
            return recipeFactory.CloneRecipeFamily(this) as RecipeFamily;
        }

        /// <summary>
        /// Builds the incoming property list in three steps. First come the save dictionaries of
        /// every default that has a value. Then the stored "Properties" entries are merged in by
        /// Common.MergeData. Finally the factory converts the combined list to IProperty objects.
        /// When Properties or its defaults are null, the defaults step is skipped.
        /// </summary>
        public void FromDictionary(IDictionary<string, object> data, IPropertyFactory propFactory)
        {
            var properties = new List<object>();
            if (null != this.Properties && null != this.Properties.Defaults)
            {
                // The flag is static, process-wide state; the finally block resets it even when a
                // default's GetSaveDictionary throws, so later save calls are not affected.
                try
                {
                    // We need to write the static value of enum property.
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                    foreach (var property in this.Properties.Defaults.Where(x => null != x.Value))
                    {
                        properties.Add(property.GetSaveDictionary());
                    }
                }
                finally
                {
                    // Reset the property.
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }

            // Without a "Properties" key only the defaults' entries reach the factory.
            if (data.ContainsKey("Properties"))
            {
                Common.MergeData(properties, data["Properties"] as IList<object>);
            }

            var propertyList = propFactory.GetPropertiesFromData(new Dictionary<string, object>
            {
                { "Properties", properties }
            });
            if (this.Properties != null)
            {
                IProperty idToken = null;
                if (propertyList != null)
                {
                    foreach (var dataProperty in propertyList)
                    {
                        // The ID property is held back and added after every other property.
                        if (dataProperty.Name == "ID")
                        {
                            idToken = dataProperty;
                        }
                        else
                        {
                            this.Properties.Add(dataProperty);
                        }
                    }
                }

                if (idToken != null) this.Properties.Add(idToken);
            }

            // The factory's list is disposed only when its runtime type implements IDisposable.
            var disposablePropertyList = propertyList as IDisposable;
            if (disposablePropertyList != null) disposablePropertyList.Dispose();
        }

        /// <summary>
        /// Writes Name and ID, then the save dictionary of each property whose value is not null.
        /// "Groups" is added only when at least one group exists, so a family with two groups gets
        /// a list of two entries and a family with none has no "Groups" key.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var data = new Dictionary<string, object>();
            data["Name"] = Name;
            data["ID"] = ID;

            var properties = new List<object>();
            if (null != this.Properties)
            {
                foreach (var property in this.Properties.Where(x => null != x.Value))
                {
                    properties.Add(property.GetSaveDictionary());
                }
            }
            data.Add("Properties", properties);

            if (null != Groups && Groups.Count() > 0)
            {
                var recipeGroups = new List<object>();
                foreach (var recipeGroup in Groups)
                {
                    recipeGroups.Add(recipeGroup.GetSaveDictionary());
                }
                data.Add("Groups", recipeGroups);
            }

            return data;
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            if (defaults == null) return;
            // A null list leaves the current defaults untouched.
            Properties.Defaults = defaults;
        }

        public override void SetProperties(IPropertyCollection collection)
        {
            base.SetProperties(collection);

            // Validation runs after the base call, on the same collection that was passed in.
            this.ValidatePropertiesCollection(collection);
        }

        /// <summary>
        /// Sets the value of property in this family object
        /// and validates it.
        /// </summary>
        /// <param name="property">Property object.</param>
        /// <param name="value">Static value.</param>
        /// <returns>Set status.</returns>
        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Return, if there is no change in property value.
            if (Equals(property.Value, value))
            {
                return false;
            }

            // Ceate new dictioanry to store object for validators that required them.
            var dependentPropertyObjectDict = new Dictionary<string, dynamic>();
            dependentPropertyObjectDict.Add("Recipe", this);
            dependentPropertyObjectDict.Add("Properties", Properties);
            var feedbackItems = new List<IFeedbackItem>();
            // The new value is stored before validation, so it stays in place even when validators
            // report errors; the method returns true only when no feedback item was produced.
            this.Properties[property.Name] = value;
            this.UpdatePropertyErrors(this, feedbackItems, property, dependentPropertyObjectDict);
            this.UpdateValidationResults(property.Name, feedbackItems, true);

            return !feedbackItems.Any();
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Recipe feedback carrying the family ID, with zeros and an empty string for the other
            // identifiers; these match the filters in GetExistingErrors and GetPropertyErrors.
            return new Interface.Models.Validations.RecipeFeedbackItem(errorIdentifier, this.ID, 0, string.Empty, 0, propertyName);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Selects family-level items only: same family ID, group and recipe IDs of 0, and no
            // ingredient name. When the target service or its query returns null, the base lookup
            // is used.
            return TargetService?.GetFeedbackItemsByType(FeedbackItemType.RecipeFamily)?.Cast<RecipeFeedbackItem>()
                .Where(item => item.FamilyID == this.ID &&
                     item.GroupID == 0 &&
                     string.IsNullOrEmpty(item.IngredientName) &&
                     item.RecipeID == 0 &&
                     item.PropertyName == propertyName) ??
                base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Same filter as GetExistingErrors except that the ingredient name must equal the empty
        /// string, so an item whose name is null does not match here.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            // Query property errors in feedback service
            return TargetService?.GetFeedbackItemsByType(FeedbackItemType.RecipeFamily)?.Cast<RecipeFeedbackItem>().Where(item =>
                item.FamilyID == this.ID &&
                item.GroupID == 0 &&
                item.IngredientName == string.Empty &&
                item.RecipeID == 0 &&
                item.PropertyName == propertyName) ??
                base.GetExistingErrors(propertyName);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // The recipe-service change event is published before the base notification; if the
            // locator resolves no publisher, only the base call runs.
            DomainServiceLocator.Default.Resolve<Interface.IEventPublisher>()?.Publish(new Interface.EventHandlers.RecipeServiceDataChangedArgs());
            base.RaiseDataChanged(propertyName);
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var feedbackItems = new List<IFeedbackItem>();

            if (string.IsNullOrEmpty(propertyName))
            {
                // An empty name is rejected the same way as null.
                throw new ArgumentNullException("propertyName");
            }

            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                // When validating property of RecipeFamily Name, use validation function from DataModel.ValidateNameFunc for validation
                feedbackItems.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, this.Name, x => this.CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                // A missing property, or one whose value is an IBinding, returns the empty list
                // straight away, before SkipValidation is reached.
                var property = this.Properties.FirstOrDefault(prop => prop.Name == propertyName);

                // Validate single property only if it exists and its value
                // is not binding.
                if (property == null || property.Value is Interface.Models.Binding.IBinding) return feedbackItems;

                // Ceate new dictioanry to store object for validators that required them.
                var dependentPropertyObjectDict = new Dictionary<string, dynamic>();
                dependentPropertyObjectDict.Add("Recipe", this);
                dependentPropertyObjectDict.Add("Properties", Properties);

                UpdatePropertyErrors(this, feedbackItems, property, dependentPropertyObjectDict);
            }

            // Skip one time validation if it was required.
            this.SkipValidation(propertyName);
            return feedbackItems;
        }

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first, then every group is disposed and the collection is
            // cleared and dropped; afterwards the group field is null, so group lookups, additions
            // and the Groups property can no longer be used.
            base.Dispose(disposing);

            foreach (Interface.Models.Recipe.IRecipeGroup recipeGroup in groups)
            {
                recipeGroup.Dispose();
            }

            groups.Clear();
            groups = null;
        }

        #region IRecipeFamilyInternal Members

        public void AddRecipeGroup(IRecipeGroup group)
        {
            groups.Add(group);
        }

        public IRecipeGroup FindRecipeGroupById(int recipeGroupId)
        {
            IRecipeGroup recipeGroup;
            // The Try method's result is ignored; the out value is returned as it comes back.
            groups.TryFindItemById(recipeGroupId, out recipeGroup);
            return recipeGroup;
        }

        public IRecipeGroup FindRecipeGroupByName(string recipeGroupName)
        {
            IRecipeGroup recipeGroup;
            groups.TryFindItemByName(recipeGroupName, out recipeGroup);
            return recipeGroup;
        }

        /// <summary>
        /// Removes recipe group in collection.
        /// </summary>
        /// <param name="recipeGroup">
        /// Recipe group object to be removed.
        /// </param>
        public void RemoveRecipeGroup(Interface.Models.Recipe.IRecipeGroup recipeGroup)
        {
            groups.Remove(recipeGroup);
        }

        #endregion IRecipeFamilyInternal Members
    }
}
