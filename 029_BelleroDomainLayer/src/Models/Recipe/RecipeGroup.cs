namespace Bellero.DomainLayer.Models.Recipe
{
    using Interface;
    using Interface.EventHandlers;
    using Interface.Models.Recipe;
    using Interface.Models.Validations;
    using Interface.Services.Recipe;
    using Interface.Services.ScreenDesign;
    using Interfaces.Recipe;
    using Services;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Class which defines Recipe Group. It contains collection of recipe and Ingredient.
    /// </summary>
    [Serializable]
    internal sealed class RecipeGroup : RecipeDataModel, IRecipeGroupInternal
    {
        /// <summary>
        /// Collection of Ingredients.
        /// </summary>
        private IngredientObservableCollection _ingredients;
        /// <summary>
        /// Instance of Recipe Factory.
        /// </summary>
        private IRecipeFactory recipeFactory;
        /// <summary>
        /// List of Recipe.
        /// </summary>
        private List<IRecipe> recipes;
        /// <summary>
        /// The ID.
        /// </summary>
        private int _id;

        #region Constructor

        /// <summary>
        /// Initializes an new instance of the <see cref="RecipeGroup"/> class.
        /// </summary>
        /// <param name="recipeFactory">Instance of Recipe Factory</param>
        /// <param name="scriptService">Instance of Script Service</param>
        /// <param name="publisher">Instance of IEventPublisher</param>
        public RecipeGroup(IRecipeFactory recipeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            this.Type = "RecipeGroup";
            this.recipes = new List<IRecipe>();
            this._ingredients = new IngredientObservableCollection();
        }

        /// <summary>
        /// Initializes an new instance of the <see cref="RecipeGroup"/> class.
        /// </summary>
        /// <param name="defaults">Recipe groups default property value.</param>
        /// <param name="recipeFactory">Instance of Recipe Factory</param>
        /// <param name="scriptService">Instance of Script Service</param>
        /// <param name="publisher">Instance of IEventPublisher</param>
        public RecipeGroup(IEnumerable<IProperty> defaults, IRecipeFactory recipeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            this.Type = "RecipeGroup";
            this.recipes = new List<IRecipe>();
            this._ingredients = new IngredientObservableCollection();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                // Throws if the "Description" property value is null.
                return this.Properties["Description"].ToString();
            }

            set
            {
                this.Properties["Description"] = value;
                this.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets the Family ID.
        /// </summary>
        /// <value>The Family ID.</value>
        public int FamilyID { get; set; }

        /// <summary>
        /// Gets a value that uniquely identifies a collection of 0 or more <see cref="IFeedbackItem" />.
        /// </summary>
        /// <value>The feedback item identifier.</value>
        public override string FeedbackItemIdentifier
        {
            get
            {
                // Group-level identifier: ingredient slot is 0 and name empty, e.g. type Recipe,
                // ID 3, family 7 gives "Recipe_3_7_0_".
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}_{4}", FeedbackItemType, this.ID, this.FamilyID, 0, string.Empty);
            }
        }

        /// <summary>
        /// Gets a value that indicates what type of <see cref="IFeedbackItem" /> can be associated with this <see cref="IValidValueRange" />.
        /// </summary>
        /// <value>The type of the feedback item.</value>
        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.Recipe;
            }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public int ID
        {
            get => this._id;
            set => this.SetProperty(ref this._id, value, nameof(this.ID));
        }

        /// <summary>
        /// Gets the ingredient observable collection.
        /// </summary>
        /// <value>The ingredient observable collection.</value>
        public IngredientObservableCollection IngredientObservableCollection { get => this._ingredients; }

        /// <summary>
        /// Gets the ingredients.
        /// </summary>
        /// <value>The ingredients.</value>
        public IEnumerable<IIngredient> Ingredients
        {
            get => this._ingredients;
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get
            {
                // Throws if the "Label" property value is null.
                return this.Properties["Label"].ToString();
            }

            set
            {
                this.Properties["Label"] = value;
                this.OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Gets the model id.
        /// </summary>
        /// <value>The model id.</value>
        public override int ModelId
        {
            get
            {
                return this.ID;
            }
        }

        /// <summary>
        /// Gets or sets the recipes.
        /// </summary>
        /// <value>The recipes.</value>
        public List<IRecipe> Recipes
        {
            get => this.recipes;
            set
            {
                // The list is replaced, not copied, so later changes by the caller show here
                // without a change notice.
                this.recipes = value;
                this.OnPropertyChanged(nameof(this.Recipes));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the ingredient.
        /// </summary>
        /// <param name="ingredient">The ingredient.</param>
        public void AddIngredient(IIngredient ingredient)
        {
            this._ingredients.Add(ingredient);
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public object Clone()
        {
            // Returns null if the factory yields something other than a RecipeGroup.
            return this.recipeFactory.CloneRecipeGroup(this) as RecipeGroup;
        }

        /// <summary>
        /// Finds Ingredient by using name of Ingredient
        /// </summary>
        /// <param name="ingredientName">Name of Ingredient.</param>
        /// <returns>Instance of Ingredient.</returns>
        public IIngredient FindIngredientsByName(string ingredientName)
        {
            // Returns null when no ingredient has the name.
            this._ingredients.TryFindItemByName(ingredientName, out IIngredient value);

            return value;
        }

        /// <summary>
        /// Sets this instance from data dictionary.
        /// </summary>
        /// <param name="data">Data.</param>>
        /// <param name="propFactory">The property factory.</param>
        public void FromDictionary(IDictionary<string, object> data, IPropertyFactory propFactory)
        {
            List<object> holder = new List<object>();
            if (this.Properties?.Defaults != null)
            {
                try
                {
                    // The flag is static, so it affects every caller while set; the finally block
                    // always resets it even if a default throws.
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                    foreach (var def in this.Properties.Defaults.Where(x => x.Value != null))
                    {
                        holder.Add(def.GetSaveDictionary());
                    }
                }
                finally
                {
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }

            // With no "Properties" entry the group is built from defaults alone; with no defaults
            // either, the holder is empty.
            if (data.ContainsKey("Properties"))
            {
                Bellero.DomainLayer.Helpers.Common.MergeData(holder, data["Properties"] as IList<object>);
            }
            
            // Defaults are gathered first and the saved "Properties" list is merged over them, so
            // a key missing from the data keeps its default value.
            IList<IProperty> props = propFactory.GetPropertiesFromData(new Dictionary<string, object>() { { "Properties", holder } });
            if (this.Properties != null)
            {
                IProperty placeholder = null;
                if (props != null)
                {
                    foreach (var prop in props)
                    {
                        if (prop.Name == "ID")
                        {
                            placeholder = prop;
                            continue;
                        }

                        this.Properties.Add(prop);
                    }
                }

                // The ID property is held back and added after all others, so it is always the
                // last property added from the data.
                if (placeholder != null)
                {
                    this.Properties.Add(placeholder);
                }
            }

            (props as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Gets all errors.
        /// </summary>
        /// <returns>An enumerable of <see cref="IFeedbackItem" />.</returns>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            List<IFeedbackItem> errorList = new List<IFeedbackItem>();
            if (this.CanValidateModel())
            {
                // Properties that may skip validation keep their existing feedback items instead
                // of being revalidated.
                foreach (string propName in this.errors.Keys)
                {
                    if (this.CanSkipValidation(propName))
                    {
                        IEnumerable<IFeedbackItem> currentItems = this.GetExistingErrors(propName);
                        if (currentItems != null)
                        {
                            errorList.AddRange(currentItems);
                        }

                        continue;
                    }

                    IEnumerable<IFeedbackItem> validationErrors = this.GetPropertyErrors(propName);
                    // A null result is passed as an empty list, so any earlier errors for the
                    // property are replaced rather than left stale.
                    this.UpdateValidationResults(propName, validationErrors ?? new List<IFeedbackItem>(), true);
                    if (this.errors.ContainsKey(propName))
                    {
                        List<IFeedbackItem> errorsForProperty = this.errors[propName];
                        if (errorsForProperty != null)
                        {
                            errorList.AddRange(errorsForProperty);
                        }
                    }
                }
            }

            return errorList;
        }

        /// <summary>
        /// Gets this instance data dictionary.
        /// </summary>
        /// <returns>Instance data dictionary.</returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            dataDictionary["FamilyID"] = this.FamilyID;
            dataDictionary["Name"] = this.Name;
            dataDictionary["ID"] = this.ID;

            List<object> propertiersValue = new List<object>();
            if (this.Properties != null)
            {
                // Properties with a null value are not saved.
                IEnumerable<IProperty> properties = this.Properties.Where(x => x.Value != null);
                foreach (IProperty property in properties)
                {
                    propertiersValue.Add(property.GetSaveDictionary());
                }
            }

            dataDictionary.Add("Properties", propertiersValue);

            // "Recipes" and "Ingredients" keys are written only when non-empty, so a loader must
            // treat a missing key as an empty list.
            if (this.Recipes != null && this.Recipes.Count > 0)
            {
                List<object> recipeseValue = new List<object>();
                foreach (IRecipe nrecipe in this.Recipes)
                {
                    recipeseValue.Add(nrecipe.GetSaveDictionary());
                }

                dataDictionary.Add("Recipes", recipeseValue);
            }

            if (this._ingredients != null && this._ingredients.Any())
            {
                List<object> ingredientsDictionary = new List<object>();

                foreach (IIngredient ingr in this._ingredients)
                {
                    ingredientsDictionary.Add(ingr.GetSaveDictionary());
                }

                dataDictionary.Add("Ingredients", ingredientsDictionary);
            }

            return dataDictionary;
        }

        /// <summary>
        /// Gets the index of the ingredient.
        /// </summary>
        /// <param name="ingredient">The ingredient.</param>
        /// <returns>Position of Ingredient.</returns>
        public int IndexOfIngredient(IIngredient ingredient)
        {
            return this._ingredients.IndexOf(ingredient);
        }

        /// <summary>
        /// Inserts the ingredient.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="ingredient">The ingredient.</param>
        public void InsertIngredient(int index, IIngredient ingredient)
        {
            this._ingredients.Insert(index, ingredient);
        }

        /// <summary>
        /// Removes the ingredient.
        /// </summary>
        /// <param name="ingredient">The ingredient.</param>
        public void RemoveIngredient(IIngredient ingredient)
        {
            this._ingredients.Remove(ingredient);
        }

        /// <summary>
        /// Sets the recipe group default properties.
        /// </summary>
        /// <param name="defaults">Properties to be saved.</param>
        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list is ignored and the current defaults are kept.
            if (defaults == null)
            {
                return;
            }

            this.Properties.Defaults = defaults;
        }

        /// <summary>
        /// Update this instance properties.
        /// </summary>
        /// <param name="collection">Instance of Properties.</param>
        public override void SetProperties(IPropertyCollection collection)
        {
            // The base applies the collection first, so validation runs on the updated properties.
            base.SetProperties(collection);
            this.ValidatePropertiesCollection(collection);
        }

        /// <summary>
        /// Update the value of property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <returns>A boolean value.</returns>
        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // if the value has changed, validate it.  Otherwise early exit
            if (Equals(property.Value, value))
            {
                return false;
            }

            Dictionary<string, object> context = new Dictionary<string, object>();
            context.Add("Recipe", this);
            context.Add("Properties", this.Properties);

            List<IFeedbackItem> newErrors = new List<IFeedbackItem>();

            // set the changed property value first to ensure that all property validators use the correct value
            this.Properties[property.Name] = value;
            this.UpdatePropertyErrors(this, newErrors, property, context);
            this.UpdateValidationResults(property.Name, newErrors, true);
            return !newErrors.Any();
        }

        /// <summary>
        /// Updates for new ingredients.
        /// </summary>
        /// <param name="newIngredients">The new ingredients.</param>
        public void UpdateForNewIngredients(IEnumerable<IIngredient> newIngredients)
        {
            // Pairs the new ingredients with every existing recipe.
            this.AddRecipeValue(this.recipes, newIngredients);
        }

        /// <summary>
        /// Updates for new recipes.
        /// </summary>
        /// <param name="newRecipes">The new recipes.</param>
        public void UpdateForNewRecipes(ICollection<IRecipe> newRecipes)
        {
            // Pairs the new recipes with every existing ingredient.
            this.AddRecipeValue(newRecipes, this._ingredients);
        }

        /// <summary>
        /// Updates the recipe for pasted recipe.
        /// </summary>
        /// <param name="copiedRecipeName">Name of recipe from which values need to copy.</param>
        /// <param name="pastedRecipe">Recipe value in which recipe to be added.</param>
        public void UpdatePastedRecipes(string copiedRecipeName, IRecipe pastedRecipe)
        {
            // Every ingredient gets a new value for the pasted recipe, even if the copied recipe
            // had none for it.
            foreach (IIngredient ingredient in this._ingredients)
            {
                // look for the value to be copied
                IRecipeValue valueToCopy = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Name.Equals(copiedRecipeName));

                /* RecipeValue objects do not have direct bindings to a recipe.
                * They exist in a many to one relationship with recipe value and
                * the value holds the reference.  Because of this we have to wire it
                * up manually here. */
                RecipeValue newValue = new RecipeValue(pastedRecipe, null);
                // The value is attached to the ingredient before its text is set.
                ingredient.AddRecipeValue(newValue);

                // set the value.
                if (valueToCopy != null)
                {
                    newValue.RecipeValueText = valueToCopy.RecipeValueText;
                }
                else
                {
                    // Ingredients with no value for the copied recipe get an empty text instead of
                    // null.
                    newValue.RecipeValueText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Updates the removed recipes.
        /// </summary>
        /// <param name="recipeIds">The recipe ids of recipes that are removed.</param>
        public void UpdateRemovedRecipes(ICollection<int> recipeIds)
        {
            // Only the first value per removed ID is dropped from each ingredient; IDs with no
            // value are ignored.
            foreach (IIngredient ingredient in this._ingredients)
            {
                foreach (int removedRecipe in recipeIds)
                {
                    IRecipeValue value = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.ID.Equals(removedRecipe));
                    if (value != null)
                    {
                        ingredient.RemoveRecipeValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a feedback item based on the parameters provided.
        /// </summary>
        /// <param name="propertyName">Name of the property associated with the feedback item.</param>
        /// <param name="errorIdentifier">Identifier for the error type being created.</param>
        /// <returns>IFeedbackItem.</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Recipe ID 0 and an empty ingredient name mark this as a group-level item, which
            // GetExistingErrors relies on when filtering.
            return new RecipeFeedbackItem(errorIdentifier, this.FamilyID, this.ID, string.Empty, 0, propertyName);
        }

        /// <summary>
        /// Builds a list of existing errors that are associated with this parameter.
        /// </summary>
        /// <param name="propertyName">The name of the property to look for.</param>
        /// <returns>If found, an enumerable that can be added to the error list returned to the caller.</returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // get the errors that exist for this object
            return this.TargetService?.GetFeedbackItemsByType(FeedbackItemType.Recipe)?.Cast<RecipeFeedbackItem>()
                    .Where(item => item.FamilyID == this.FamilyID && item.GroupID == this.ID && item.IngredientName == string.Empty && item.RecipeID == 0 && item.PropertyName == propertyName)
                    ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Raises the on data changed event.
        /// </summary>
        /// <param name="propertyName">Name of property that is changed.</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // Publishes a recipe-service change event before the base notification, resolved at
            // call time; nothing is published if no publisher is registered.
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?.Publish(new RecipeServiceDataChangedArgs());

            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Adds the recipe value.
        /// </summary>
        /// <param name="recipes">The recipes.</param>
        /// <param name="ingredients">The ingredients.</param>
        private void AddRecipeValue(ICollection<IRecipe> recipes, IEnumerable<IIngredient> ingredients)
        {
            // Adds a value only where an ingredient has none for a recipe, so calling this twice
            // creates no duplicates.
            foreach (IIngredient ingredient in ingredients)
            {
                foreach (IRecipe recipe in recipes)
                {
                    // Recipes are matched with Equals here, unlike paste (name) and removal (ID).
                    IRecipeValue recipeValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipe));
                    if (recipeValue == null)
                    {
                        RecipeValue newValue = new RecipeValue(recipe, null);
                        ingredient.AddRecipeValue(newValue);
                        newValue.RecipeValueText = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// when the <see cref="Dispose"/> method is called this method will
        /// be called to give you a chance to release resources.
        /// </summary>
        /// <param name="disposing">A value indicating that we are disposing or finalizing.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Children are disposed before the collections are cleared and nulled; after this,
            // members that use them will throw.
            foreach (IIngredient ingredient in this._ingredients)
            {
                ingredient.Dispose();
            }

            this._ingredients.Clear();
            this._ingredients = null;
            foreach (IRecipe recipe in this.recipes)
            {
                recipe.Dispose();
            }

            this.recipes.Clear();
            this.recipes = null;
        }

        #endregion
    }
}
