/*
 * Models a recipe identified by group, family and recipe IDs, keeping Description, Label and other
 * values in the inherited property collection. GetSaveDictionary flattens the IDs, name, non-null
 * properties and children into a dictionary, and FromDictionary rebuilds the properties by laying
 * saved data over the defaults. SetPropertyValue stores an edited value, validates it, and records
 * feedback items keyed by the recipe's IDs and the property name, which GetExistingErrors later
 * finds again. Renames and data changes are announced through event publishers.
 */
namespace Bellero.DomainLayer.Models.Recipe
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Services;
    using Bellero.SharedInterfaces.Interfaces;

    [Serializable]
    internal sealed class Recipe : RecipeDataModel, IRecipe
    {
        /// <summary>
        /// Backing field for ID; it is written through SetProperty so the base class handles change
        /// notification.
        /// </summary>
        private int _id;
        /// <summary>
        /// Used only by Clone, which hands copying to the factory.
        /// </summary>
        private IRecipeFactory recipeFactory;
        /// <summary>
        /// Stays null until the first assignment, which lets the Name setter tell an initial naming
        /// from a rename.
        /// </summary>
        private string name;

        #region Constructors

        public Recipe(
            IRecipeFactory recipeFactory,
            Bellero.ScriptServices.Interfaces.IScriptAccessService scriptService,
            IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            // Both constructors set the same Type tag; they differ only in whether defaults are
            // passed to the base.
            this.Type = "Recipe";
        }

        public Recipe(
            IEnumerable<IProperty> defaults,
            IRecipeFactory recipeFactory,
            Bellero.ScriptServices.Interfaces.IScriptAccessService scriptService,
            IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            this.Type = "Recipe";
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Description has no field of its own: it lives in the Properties collection under
        /// "Description", and the getter returns that entry's ToString.
        /// </summary>
        public string Description
        {
            get
            {
                return this.Properties["Description"].ToString();
            }

            set
            {
                this.Properties["Description"] = value;
                this.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// The ID of the parent family.
        /// </summary>
        public int FamilyID { get; set; }

        /// <summary>
        /// This string is used to compose the PropertyName identifier of error item in this class.
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                // The fifth slot is always empty, so the result ends with an underscore; for
                // example GroupID 2, FamilyID 5 and ID 7 give "Recipe_2_5_7_".
                return string.Format(CultureInfo.InvariantCulture,
                    "{0}_{1}_{2}_{3}_{4}",
                    this.FeedbackItemType,
                    this.GroupID,
                    this.FamilyID,
                    this.ID,
                    string.Empty);
            }
        }

        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.Recipe;
            }
        }

        /// <summary>
        /// The ID of the ancestor group.
        /// </summary>
        public int GroupID { get; set; }

        public int ID
        {
            get
            {
                return this._id;
            }

            set
            {
                this.SetProperty(ref this._id, value);
            }
        }

        public string Label
        {
            get
            {
                return this.Properties["Label"].ToString();
            }

            set
            {
                this.Properties["Label"] = value;
                this.OnPropertyChanged("Label");
            }
        }

        public override string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Capture the old name before SetProperty overwrites the field, because both the
                // hook and the event need it.
                var oldValue = this.name;
                if (this.SetProperty(ref this.name, value))
                {
                    OnNameChanged(oldValue, this.name);
                    // OnNameChanged runs on every change, but PropertyObjectNameChanged is
                    // published only when a previous non-null name existed, so the first naming
                    // raises no rename event.
                    if (oldValue != null)
                    {
                        this.EventPublisher.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, oldValue)));
                    }
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Hides the base Clone and delegates copying to the factory; the "as" cast returns null if
        /// the factory produces some other IRecipe type.
        /// </summary>
        public new object Clone()
        {
            var recipe = this.recipeFactory.CloneRecipe(this);
            return recipe as Recipe;
        }

        public override IDictionary<string, object> GetSaveDictionary()
        {
            // "Properties" is always written, possibly as an empty list, while "Children" is added
            // only when there is at least one child object.
            var data = new Dictionary<string, object>();
            data["FamilyID"] = this.FamilyID;
            data["GroupID"] = this.GroupID;
            data["Name"] = this.Name;
            data["ID"] = this.ID;

            var properties = new List<object>();
            if (this.Properties != null)
            {
                // Properties whose Value is null are left out of the saved data.
                foreach (var item in this.Properties.Where(x => x.Value != null))
                {
                    properties.Add(item.GetSaveDictionary());
                }
            }
            data.Add("Properties", properties);

            if (this.PropertyObjects != null && this.PropertyObjects.Count > 0)
            {
                var children = new List<object>();
                foreach (var child in this.PropertyObjects)
                {
                    children.Add(child.GetSaveDictionary());
                }

                data.Add("Children", children);
            }
            return data;
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list is ignored, so the existing defaults stay in place.
            if (defaults != null)
            {
                this.Properties.Defaults = defaults;
            }
        }

        /// <summary>
        /// Assign a property collection to this object
        /// This function is used to propagate the initial settings of Recipe in editor DataModelViewModel instance
        /// </summary>
        /// <param name="collection"></param>
        public override void SetProperties(IPropertyCollection collection)
        {
            base.SetProperties(collection);
            // Validation runs after the base has assigned the collection, so it checks the newly
            // set properties.
            this.ValidatePropertiesCollection(collection);
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // An unchanged value returns false, the same result as a failed validation, so callers
            // cannot tell those two cases apart from the return value.
            if (object.Equals(property.Value, value))
            {
                // Value not changed, assumed no validation issues.
                return false;
            }

            // The context gives validators the recipe and the whole property collection, so a rule
            // can compare one property against others.
            var context = new Dictionary<string, object>();
            context.Add("Recipe", this);
            context.Add("Properties", this.Properties);

            var newValidationResults = new List<IFeedbackItem>();
            // The value is stored before validation, so it is kept even when validation reports
            // errors.
            this.Properties[property.Name] = value;
            UpdatePropertyErrors(this, newValidationResults, property, context);

            // Replaces the recorded validation results for this property name with the new list.
            UpdateValidationResults(property.Name, newValidationResults, true);

            // newValidationResults is never null here, so this returns true exactly when
            // validation produced no feedback items.
            return newValidationResults != null && !newValidationResults.Any();
        }
        #endregion
        /// <summary>
        /// Builds the property list from the defaults whose Value is non-null, merges the saved
        /// "Properties" over it with Common.MergeData, and has the factory turn the merged list
        /// into properties.
        /// </summary>
        internal void FromDictionary(IDictionary<string, object> data, IPropertyFactory propFactory)
        {
            var mergedArray = new List<object>();

            if (this.Properties?.Defaults != null)
            {
                try
                {
                    // The flag is static, so it is switched on only around this loop, and the
                    // finally block clears it even if serialization throws.
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                    // Recipe defaults are initialized globally and remain unchanged. ONLY serialize properties that have values in the instance
                    foreach (var prop in this.Properties.Defaults.Where(x => x.Value != null))
                    {
                        mergedArray.Add(prop.GetSaveDictionary());
                    }
                }
                finally
                {
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }

            // With no "Properties" key the recipe gets only the defaults; a value that is not an
            // IList<object> reaches MergeData as null.
            if (data.ContainsKey("Properties"))
            {
                Common.MergeData(mergedArray, data["Properties"] as IList<object>);
            }

            // Wraps the merged list under the "Properties" key, the shape GetPropertiesFromData
            // reads.
            var tempData = new Dictionary<string, object>() { { "Properties", mergedArray } };

            var recipeProperties = propFactory.GetPropertiesFromData(tempData);
            // When this recipe has no property collection, the parsed properties are not added
            // anywhere.
            if (this.Properties != null)
            {
                IProperty idProperty = null;
                if (recipeProperties != null)
                {
                    foreach (var recProp in recipeProperties)
                    {
                        // By adding ID last, the ID-Watch-Control and ID-Pattern-Control are errorneously corelated to one another.
                        // This is the workaround for the above issue.
                        if (recProp.Name == "ID")
                        {
                            idProperty = recProp;
                            continue;
                        }

                        this.Properties.Add(recProp);
                    }
                }

                if (idProperty != null)
                {
                    this.Properties.Add(idProperty);
                }
            }

            (recipeProperties as IDisposable)?.Dispose();
        }

        #region Overrides
        protected override IFeedbackItem CreateFeedbackItem(
            string propertyName,
            ErrorIdentifier errorIdentifier)
        {
            // The empty ingredient name marks the feedback item as belonging to the recipe itself
            // rather than to one of its ingredients.
            return new RecipeFeedbackItem(
                errorIdentifier,
                this.FamilyID,
                this.GroupID,
                string.Empty,
                this.ID,
                propertyName);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // The filter matches the same fields CreateFeedbackItem sets, with an empty
            // IngredientName, so only this recipe's own items for the given property are returned.
            var existingErrors = this.TargetService?.GetFeedbackItemsByType(FeedbackItemType.Recipe)
                                                   ?.Cast<RecipeFeedbackItem>()
                                                   ?.Where(item => item.FamilyID == this.FamilyID
                                                                && item.GroupID == this.GroupID
                                                                && item.IngredientName == string.Empty
                                                                && item.RecipeID == this.ID
                                                                && item.PropertyName == propertyName);

            // Falls back to the base lookup when there is no TargetService or it returns no
            // collection.
            return existingErrors ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Raises the DataChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property being changed.</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher comes from the service locator rather than the EventPublisher passed
            // to the constructor; if nothing resolves, the recipe-service notification is skipped,
            // but the base event is still raised afterwards.
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?.Publish(new RecipeServiceDataChangedArgs());
            base.RaiseDataChanged(propertyName);
        }
        #endregion
    }
}
