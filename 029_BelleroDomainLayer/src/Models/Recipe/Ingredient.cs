/*
 * Holds one recipe ingredient: its identifying numbers and name, its settings kept in the
 * inherited property collection, and the recipe values attached to it, and keeps validation
 * feedback for all of these in step. Most settings are read and written through the property
 * collection by key, and most setters write only when the value differs; the name lives in its own
 * field and publishes a rename event once it already had a value. Each added recipe value is
 * watched for property changes, which publish a data-changed event and, when the model can be
 * validated, revalidate that value under the single "RecipeValue" error key. Feedback lives in the
 * inherited errors dictionary, where it can be renamed or gathered, and GetSaveDictionary writes
 * out the settings and recipe values that FromDictionary rebuilds from saved data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Services.Recipe;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using System.ComponentModel;

namespace Bellero.DomainLayer.Models.Recipe
{
    /// <summary>
    /// Represents an ingredient in a recipe.
    /// </summary>
    [Serializable]
    internal sealed class Ingredient : DataModel, IIngredient
    {
        #region Constants

        /// <summary>
        /// Shared key for feedback on attached recipe values: it is the errors-dictionary bucket
        /// and validation property name, and it is registered as a simulation validation property
        /// in the static constructor.
        /// </summary>
        private const string RecipeValue = "RecipeValue";
        #endregion

        #region Fields
        /// <summary>
        /// Backing list for RecipeValues; both constructors create it, and every entry added
        /// through AddRecipeValue carries this ingredient's PropertyChanged handler until it is
        /// removed or cleared.
        /// </summary>
        private IList<IRecipeValue> _recipeValues;

        /// <summary>
        /// Used only by Clone, which delegates the copy to the factory.
        /// </summary>
        private IRecipeFactory recipeFactory;

        /// <summary>
        /// Set in RaiseDataChanged whenever "Value" changes: the binding source's
        /// SourcePropertyType when "Value" holds a binding, otherwise an empty string.
        /// </summary>
        public string OldVariableType;

        /// <summary>
        /// Backing field for Name; unlike the other settings it is not stored in the property
        /// collection.
        /// </summary>
        private string name;
        #endregion

        #region Properties

        /// <summary>
        /// The description of the ingredient.
        /// </summary>
        public string Description
        {
            // The indexer result is converted with ToString, so the "Description" entry must hold
            // a value when read; the setter writes unconditionally, unlike the other setters.
            get => ((IPropertyCollectionCore)Properties)["Description"].ToString();
            set => ((IPropertyCollectionCore)Properties)["Description"] = value;
        }

        /// <summary>
        /// The family ID of the ingredient.
        /// </summary>
        public int FamilyID { get; set; }

        ///<inheritdoc/>
        public override string FeedbackItemIdentifier => string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}_{4}", FeedbackItemType, GroupID, FamilyID, 0, Name);

        ///<inheritdoc/>
        public override FeedbackItemType FeedbackItemType => FeedbackItemType.Recipe;

        /// <summary>
        /// The group ID of the ingredient.
        /// </summary>
        public int GroupID { get; set; }

        /// <summary>
        /// Maximum input value possible for the current simulation run.
        /// </summary>
        public string InputMax
        {
            get => ((IPropertyCollectionCore)Properties)["InputMax"].ToString();
            set
            {
                // Writing only on a change keeps an identical assignment from touching the
                // property collection at all.
                if (InputMax != value)
                {
                    ((IPropertyCollectionCore)Properties)["InputMax"] = value;
                }
            }
        }

        /// <summary>
        /// Minimum input value possible for the current simulation run.
        /// </summary>
        public string InputMin
        {
            get => ((IPropertyCollectionCore)Properties)["InputMin"].ToString();
            set
            {
                if (InputMin != value)
                {
                    ((IPropertyCollectionCore)Properties)["InputMin"] = value;
                }
            }
        }

        /// <summary>
        /// Defines if the ingredient is used in input mode
        /// (meaning the ingredient will be part of the input range plan).
        /// </summary>
        public bool InputMode
        {
            // The unboxing cast requires the "InputMode" entry to hold a bool; any other stored
            // type throws InvalidCastException.
            get => (bool)((IPropertyCollectionCore)Properties)["InputMode"];
            set
            {
                if (InputMode != value)
                {
                    ((IPropertyCollectionCore)Properties)["InputMode"] = value;
                }
            }
        }

        /// <summary>
        /// Internal unique ID.
        /// </summary>
        public int InternalId { get; set; }

        /// <summary>
        /// The label of the ingredient.
        /// </summary>
        public string Label
        {
            get => ((IPropertyCollectionCore)Properties)["Label"].ToString();
            set
            {
                if (Label != value)
                {
                    ((IPropertyCollectionCore)Properties)["Label"] = value;
                }
            }
        }

        /// <summary>
        /// The unique model ID.
        /// </summary>
        public override int ModelId => InternalId;

        ///<inheritdoc/>
        public override string Name
        {
            get => name;
            set
            {
                // The old name is captured before SetProperty replaces the field, so both handlers
                // below receive the previous value.
                var oldName = name;
                // The block below runs only when SetProperty reports that the name actually
                // changed.
                if (SetProperty(ref name, value, nameof(Name)))
                {
                    OnNameChanged(oldName, name);

                    // The first assignment, from null, is not reported as a rename; only later
                    // changes publish PropertyObjectNameChanged.
                    if (oldName != null)
                    {
                        EventPublisher.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, oldName)));
                    }
                }
            }
        }

        /// <summary>
        /// The ordering of the ingredient.
        /// </summary>
        public int Order
        {
            // The unboxing cast requires the "Order" entry to hold an int.
            get => (int)((IPropertyCollectionCore)Properties)["Order"];
            set
            {
                if (Order != value)
                {
                    ((IPropertyCollectionCore)Properties)["Order"] = value;
                }
            }
        }

        /// <summary>
        /// Defines if the simulation runs should overwrite the user-defined input range for that specific ingredient.
        /// </summary>
        public bool OverwriteInputRange
        {
            get => (bool)((IPropertyCollectionCore)Properties)["OverwriteInputRange"];
            set
            {
                if (OverwriteInputRange != value)
                {
                    ((IPropertyCollectionCore)Properties)["OverwriteInputRange"] = value;
                }
            }

        }

        /// <summary>
        /// The list of recipe values for this ingredient
        /// </summary>
        public IEnumerable<IRecipeValue> RecipeValues => _recipeValues;
        /// <summary>
        /// The name of the value-property (holding the actual value that will be edited for the ingredient in the GUI).
        /// </summary>
        /// <example>
        /// 1) For an ingredient with a Constant type, the value property holds the actual (number) value.
        /// 2) For an ingredient with a Variable type, the value property holds a binding.
        /// </example>
        public string Value
        {
            // Returns the bound element's name when "Value" holds a binding, otherwise the stored
            // string, or an empty string when that is null.
            get => CheckForBinding("Value");
            set
            {
                // The comparison casts the raw entry to string, so it compares against the stored
                // string rather than the binding-aware getter result.
                if ((string)((IPropertyCollectionCore)Properties)["Value"] != value)
                {
                    ((IPropertyCollectionCore)Properties)["Value"] = value;
                }
            }
        }

        /// <summary>
        /// The variable type. Can be a binding or none.
        /// </summary>
        public IProperty VariableType => Properties.OfType<IProperty>().Where((x) => x.Name.Equals("Value")).FirstOrDefault();

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Runs once before first use of the type, so the simulation validation properties are
        /// registered before any instance exists.
        /// </summary>
        static Ingredient()
        {
            UpdateValidationFunctions();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Ingredient"/> class.
        /// </summary>
        public Ingredient(IRecipeFactory recipeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            // Both constructors set the same type tag and an empty recipe-value list; they differ
            // only in whether defaults are passed to the base.
            Type = "Ingredient";
            _recipeValues = new List<IRecipeValue>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Ingredient"/> class.
        /// </summary>
        public Ingredient(IEnumerable<IProperty> defaults, IRecipeFactory recipeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            this.recipeFactory = recipeFactory;
            Type = "Ingredient";
            _recipeValues = new List<IRecipeValue>();
        }

        #endregion

        #region Methods
        /// <summary>
        /// The binding check uses propertyName, but the fallback always reads the "Value" entry;
        /// both callers pass "Value". The string cast throws if that entry holds a non-string that
        /// is not a binding.
        /// </summary>
        private string CheckForBinding(string propertyName)
        {
            if (Properties.FirstOrDefault(x => x.Name.Equals(propertyName))?.Value is IBinding binding)
            {
                return binding.ElementName;
            }
            var value = (string)((IPropertyCollectionCore)Properties)["Value"];
            if (value != null)
            {
                return value;
            }
            return string.Empty;

        }

        /// <summary>
        /// Adds the new recipe value to the list of recipe values
        /// </summary>
        /// <param name="recipeValue"><paramref name="recipeValue"/> to add</param>
        public void AddRecipeValue(IRecipeValue recipeValue)
        {
            // Adding the same instance twice lists it twice and subscribes the handler twice.
            _recipeValues.Add(recipeValue);
            // The subscription makes later property changes on the value revalidate it through
            // RecipeValueValidation.
            recipeValue.PropertyChanged += RecipeValueValidation;
        }

        /// <summary>
        /// Clears the list of recipe values.
        /// </summary>
        public void ClearRecipeValues()
        {
            // Each value is validated and unsubscribed while it is still in the list, and the list
            // is cleared only afterwards.
            foreach (var r in _recipeValues)
            {
                ValidateRecipeValueOnRemove(r);
            }

            _recipeValues.Clear();
        }

        /// <summary>
        /// Remove a given recipe value from the list
        /// </summary>
        /// <param name="recipeValue"></param>
        public void RemoveRecipeValue(IRecipeValue recipeValue)
        {
            // The value is removed before revalidation, so the revalidation runs without it in
            // RecipeValues.
            _recipeValues.Remove(recipeValue);
            ValidateRecipeValueOnRemove(recipeValue);
        }

        private void RecipeValueValidation(object sender, PropertyChangedEventArgs e)
        {
            // The data-changed event is published before the CanValidateModel check, so listeners
            // hear of every recipe-value change even when validation is off.
            RaiseRecipeValueDataChanged();

            if (!CanValidateModel())
            {
                return;
            }

            // Senders that are not IRecipeValue are ignored after the event has been published.
            var recipeValue = sender as IRecipeValue;

            if (recipeValue == null)
            {
                return;
            }

            ValidateRecipeValue(recipeValue);
        }

        /// <summary>
        /// Validates one recipe value under the shared RecipeValue key, using the value's recipe
        /// name as the property name and this ingredient as the "Recipe" criterion, then stores the
        /// results for that key.
        /// </summary>
        private void ValidateRecipeValue(IRecipeValue recipeValue)
        {
            var feedbackItems = new List<IFeedbackItem>();

            var criteria = new Dictionary<string, object>
            {
                { "Recipe", this }
            };

            UpdatePropertyErrors(GetType().Name, feedbackItems, RecipeValue, recipeValue, recipeValue.Recipe.Name, criteria);

            // feedbackItems is created just above and is never null here, so the results are
            // always stored, including an empty list.
            if (feedbackItems != null)
            {
                UpdateValidationResults(RecipeValue, feedbackItems, true);
            }
        }

        /// <summary>
        /// Validation runs before the handler is detached, so the removed value gets one last
        /// check.
        /// </summary>
        private void ValidateRecipeValueOnRemove(IRecipeValue recipeValue)
        {
            ValidateRecipeValue(recipeValue);
            recipeValue.PropertyChanged -= RecipeValueValidation;
        }

        /// <summary>
        /// Stores externally reported feedback: while the project is open it is merged directly
        /// into the errors dictionary, otherwise it goes through UpdateValidationResults.
        /// </summary>
        public override void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
        {
            // Materialising the items once lets the same list be stored, appended and published; a
            // null argument is ignored.
            var feedItems = feedbackItems?.ToList();

            if (feedItems == null)
            {
                return;
            }

            if (AppService.ProjectState == ProjectStates.Opened)
            {

                // An existing entry for propertyName is extended in place with the new items.
                var found = errors.TryGetValue(propertyName, out var items);

                if (!found)
                {
                    // A property name equal to an attached recipe value's recipe name is filed
                    // under the shared RecipeValue bucket; for example feedback for recipe "R1"
                    // lands in errors["RecipeValue"].
                    if (RecipeValues.Any(x => x.Recipe.Name == propertyName))
                    {
                        found = errors.TryGetValue(RecipeValue, out var recipeValueItems);

                        if (found)
                        {
                            recipeValueItems.AddRange(feedItems);
                        }
                        else
                        {
                            // A new entry stores the caller's materialised list itself, so later
                            // AddRange calls extend that same list.
                            errors[RecipeValue] = feedItems;
                        }
                    }
                    else
                    {
                        errors[propertyName] = feedItems;
                    }
                }
                else
                {
                    items.AddRange(feedItems);
                }

                // Published after every merge with null as the first argument and only the new
                // items, not the whole stored set.
                EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, feedItems)));
            }
            else
            {
                UpdateValidationResults(propertyName, feedItems, true);
            }
        }

        /// <inheritdoc />
        public object Clone()
        {
            // The factory performs the copy; the result is null when the factory returns something
            // other than an Ingredient.
            var clone = recipeFactory.CloneIngredient(this);

            return clone as Ingredient;
        }

        /// <summary>
        /// Gathers all current feedback: each stored key is revalidated and its stored items
        /// collected, then every validate target adds its property errors and its own errors.
        /// Returns an empty list when the model cannot be validated.
        /// </summary>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            // This local list shadows the errors field; the field is reached through this.errors
            // below.
            var errors = new List<IFeedbackItem>();

            if (CanValidateModel())
            {
                foreach (var propertyName in this.errors.Keys)
                {
                    // GetPropertyErrors may return null for a bound property with no stored entry,
                    // hence the empty-list substitute below.
                    var propertyErrors = GetPropertyErrors(propertyName);

                    //update validation results
                    UpdateValidationResults(propertyName,
                        propertyErrors ?? new List<IFeedbackItem>(), true);

                    // The entry is looked up again after the update, so the collected items are
                    // the ones stored after revalidation.
                    if (this.errors.ContainsKey(propertyName))
                    {
                        var error = this.errors[propertyName];

                        if (error != null)
                        {
                            errors.AddRange(error);
                        }
                    }
                }

                foreach (var validateTarget in ValidateTargets)
                {
                    if (validateTarget is IProperty property)
                    {
                        var ingredientErrors = GetPropertyErrors(property.Name);

                        if (ingredientErrors != null)
                        {
                            errors.AddRange(ingredientErrors);
                        }
                    }

                    // Targets that are not properties still contribute their own GetErrors
                    // results.
                    errors.AddRange(validateTarget.GetErrors());
                }
            }

            return errors;
        }

        /// <inheritdoc />
        public override IDictionary<string, object> GetSaveDictionary()
        {
            // Value is saved through CheckForBinding, so a bound value is written as the bound
            // element's name.
            var data = new Dictionary<string, object>
                           {
                               {"FamilyID", FamilyID},
                               {"GroupID", GroupID},
                               {"Name", Name},
                               {"Value", CheckForBinding("Value")}
                           };

            var propertiesList = new List<object>();

            if (Properties != null)
            {
                // Properties whose value is null are left out of the saved list.
                foreach (var property in Properties.Where(x => x.Value != null))
                {
                    propertiesList.Add(property.GetSaveDictionary());
                }
            }

            data.Add("Properties", propertiesList);
            // RecipeValues always refers to the list created in the constructors, so "Children" is
            // written even when it is empty.
            if (RecipeValues != null)
            {
                var recipeValuesList = new List<object>();

                foreach (var recipeValue in RecipeValues)
                {
                    recipeValuesList.Add(recipeValue.GetSaveDictionary());
                }

                data.Add("Children", recipeValuesList);
            }
            return data;
        }

        /// <inheritdoc />
        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list leaves the current defaults in place.
            if (defaults == null)
            {
                return;
            }

            Properties.Defaults = defaults;
        }

        public override void SetProperties(IPropertyCollection collection)
        {
            // The new collection is installed by the base before it is validated.
            base.SetProperties(collection);
            ValidatePropertiesCollection(collection);
        }

        /// <inheritdoc />
        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // An unnamed ingredient accepts no property changes and returns false.
            if (Name != null)
            {
                // Setting an equal value is a no-op that returns false.
                if (Equals(property.Value, value))
                {
                    return false;
                }

                var criteria = new Dictionary<string, object>
                               {
                                   {"Recipe", this},
                                   {"Properties", Properties}
                               };

                var feedbackItems = new List<IFeedbackItem>();

                ((IPropertyCollectionCore)Properties)[property.Name] = value;

                UpdatePropertyErrors(this, feedbackItems, property, criteria);

                UpdateValidationResults(property.Name, feedbackItems, true);

                // Returns true only when the new value produced no feedback items.
                return feedbackItems != null && !feedbackItems.Any();
            }

            return false;
        }

        /// <summary>
        /// Updates the errors when the ingredient name is changed.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="oldName">The old name.</param>
        public void UpdateErrorOnRecipeNameChange(string newName, string oldName)
        {
            // Renames the PropertyName of stored RecipeValue feedback from a recipe's old name to
            // its new one; null or empty names do nothing.
            if (string.IsNullOrEmpty(newName) || string.IsNullOrEmpty(oldName))
            {
                return;
            }

            if (errors.TryGetValue(RecipeValue, out var recipeFeedbackItems))
            {
                if (recipeFeedbackItems == null)
                {
                    return;
                }

                for (int i = 0; i < recipeFeedbackItems.Count; i++)
                {
                    // Entries that are not RecipeFeedbackItem become null here and fail the check
                    // below.
                    var item = recipeFeedbackItems[i] as RecipeFeedbackItem;

                    if (item is RecipeFeedbackItem recipeFeedback && recipeFeedback.PropertyName == oldName)
                    {
                        // The matching item is replaced by a renamed clone, so the original item
                        // object is left unchanged; for example an item for "R1" becomes a clone
                        // naming "R2" at the same list index.
                        RecipeFeedbackItem clone = GetNewFeedbackItem(recipeFeedback);
                        if (clone != null)
                        {
                            clone.PropertyName = newName;
                            recipeFeedbackItems[i] = clone;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the property collection from saved data layered over the defaults; data must
        /// not be null.
        /// </summary>
        internal void FromDictionary(IDictionary<string, object> data, IPropertyFactory propFactory)
        {
            var defaults = new List<object>();

            if (Properties?.Defaults != null)
            {
                try
                {
                    // This static switch changes how every property value is saved while it is
                    // set; the finally block resets it even when a save throws.
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                    foreach (var prop in Properties.Defaults.Where(x => x.Value != null))
                    {
                        defaults.Add(prop.GetSaveDictionary());
                    }
                }
                finally
                {
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }

            if (data.ContainsKey("Properties"))
            {
                // Saved properties are merged into the serialised defaults, so entries absent from
                // the data keep their default form.
                Common.MergeData(defaults, data["Properties"] as IList<object>);
            }

            // The merged list is wrapped under "Properties" to match the shape GetSaveDictionary
            // writes.
            var props = propFactory.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", defaults } });

            Common.DisposeDataProperties(props, Properties);
        }

        /// <inheritdoc />
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Without a name no feedback item can be addressed, so null is returned.
            if (Name != null)
            {
                // The recipe ID is always 0, matching FeedbackItemIdentifier and
                // GetExistingErrors.
                return new RecipeFeedbackItem(errorIdentifier, FamilyID, GroupID, Name, 0, propertyName);
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override List<string> GetDependentProperties(string propertyName)
        {
            // Lists the properties to revalidate when one changes; for example "Value" yields
            // Value, OverwriteInputRange, InputMin, InputMax and RecipeValue. Any other name
            // yields an empty list.
            var properties = new List<string>();

            switch (propertyName)
            {
                case @"Value":
                    properties.Add("Value");
                    properties.Add(nameof(OverwriteInputRange));
                    properties.Add(nameof(InputMin));
                    properties.Add(nameof(InputMax));
                    properties.Add(RecipeValue);
                    break;
                case @"OverwriteInputRange":
                    properties.Add(nameof(InputMin));
                    properties.Add(nameof(InputMax));
                    properties.Add(RecipeValue);
                    break;
                case @"InputMin":
                    properties.Add(nameof(InputMin));
                    properties.Add(nameof(InputMax));
                    properties.Add(RecipeValue);
                    break;
                case @"InputMax":
                    properties.Add(nameof(InputMax));
                    properties.Add(nameof(InputMin));
                    properties.Add(RecipeValue);
                    break;
            }

            return properties;
        }
        /// <inheritdoc />
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Selects target-service feedback for this ingredient by family, group, name, recipe
            // ID 0 and property; the query is lazy, and Cast throws on enumeration if any Recipe
            // item is not a RecipeFeedbackItem.
            var feedback = TargetService?.GetFeedbackItemsByType(FeedbackItemType.Recipe)?.Cast<RecipeFeedbackItem>()
                .Where(item => item.FamilyID == FamilyID
                                && item.GroupID == GroupID
                                && item.IngredientName == Name
                                && item.RecipeID == 0
                                && item.PropertyName == propertyName);

            // Falls back to the base lookup when there is no target service or it returns null.
            return feedback ?? base.GetExistingErrors(propertyName);
        }
        /// <inheritdoc />
        protected override IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            var feedbackItems = new List<IFeedbackItem>();

            if (CanValidateModel())
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentNullException(nameof(propertyName));
                }

                // The Name check is case-sensitive, so only the exact "Name" triggers name
                // validation.
                if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
                {
                    feedbackItems.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
                }

                // A dotted name such as "A.B" is split and resolved as a nested property path.
                var property = PropertyCollectionExtensions.GetProperty(Properties, propertyName.Split('.'));
                if (Name != null && property != null && !(property.Value is IBinding))
                {
                    var criteria = new Dictionary<string, object>
                    {
                        {"Recipe", this},
                        {"Properties", Properties}
                    };

                    UpdatePropertyErrors(this, feedbackItems, property, criteria);
                    UpdateValidationResults(propertyName, feedbackItems, true);
                }
                else if (Name != null && property != null && property.Value is IBinding)
                {
                    // A bound property is not revalidated; the stored items are returned, which
                    // leaves null when no entry exists and replaces any name feedback gathered
                    // above.
                    errors.TryGetValue(propertyName, out feedbackItems);
                }
                else
                {
                    var criteria = new Dictionary<string, object>
                    {
                        { "Recipe", this },
                    };

                    // For the shared RecipeValue key every attached value is revalidated, each
                    // into its own throwaway list; those lists are not part of the returned
                    // result.
                    if (propertyName == RecipeValue)
                    {
                        foreach (var recipeValue in RecipeValues)
                        {
                            UpdatePropertyErrors(GetType().Name, new List<IFeedbackItem>(), RecipeValue, recipeValue, recipeValue.Recipe.Name, criteria);
                        }
                    }
                }
            }

            return feedbackItems;
        }

        /// <inheritdoc />
        protected override IValidator GetValidator(string propertyObject, string validateProperty)
        {
            // Only the RecipeValue key gets a validator; every other property returns null, as
            // does a missing Validator.
            if (validateProperty == RecipeValue)
            {
                //Get the validation rules for the property.
                var validator = RecipeValidators.GetValidationFunction(validateProperty);

                return Validator?.CreateValidator(validator);
            }

            return null;
        }
        protected override void RaiseDataChanged(string propertyName)
        {
            // Every change publishes a recipe data-changed event before the base handling runs.
            EventPublisher?.Publish(new RecipeServiceDataChangedArgs());

            // The previous binding's source type is recorded before the base raises its own change
            // handling.
            if (propertyName.Equals("Value"))
            {
                if (VariableType?.Value is IBinding vtypeBind)
                {
                    OldVariableType = vtypeBind.Source?.SourcePropertyType;
				}
                else
                {
                    OldVariableType = string.Empty;
                }
            }

            base.RaiseDataChanged(propertyName);
        }

        protected override void RemoveFromErrorsCollection(string propertyName)
        {
            // The shared RecipeValue bucket is kept; every other key is removed by the base.
            if (propertyName != RecipeValue)
            {
                base.RemoveFromErrorsCollection(propertyName);
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var feedbackItems = new List<IFeedbackItem>();

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal)) //no validation for ignore-case!
            {
                feedbackItems.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                var property = Properties.FirstOrDefault(prop => prop.Name == propertyName);

                // An unnamed ingredient produces feedback only for Name, which is handled above.
                if (Name != null)
                {
                    if (property != null)
                    {
                        var criteria = new Dictionary<string, object>
                        {
                            {"Recipe", this},
                            {"Properties", Properties}
                        };

                        UpdatePropertyErrors(this, feedbackItems, property, criteria);
                    }
                    else
                    {
                        {
                            var criteria = new Dictionary<string, object>
                                           {
                                               { "Recipe", this }
                                           };

                            // The RecipeValue key revalidates every attached value into the
                            // returned list, one validation per value.
                            if (propertyName == RecipeValue)
                            {
                                foreach (var recipeValue in RecipeValues)
                                {
                                    UpdatePropertyErrors(GetType().Name, feedbackItems, RecipeValue, recipeValue, recipeValue.Recipe.Name, criteria);
                                }
                            }
                        }
                    }
                }
            }

            // Runs for every accepted property name, including Name, after validation.
            SkipValidation(propertyName);

            return feedbackItems;
        }

        private static RecipeFeedbackItem GetNewFeedbackItem(RecipeFeedbackItem recipeFeedbackItem)
        {
            // Returns null when the clone is not a RecipeFeedbackItem;
            // UpdateErrorOnRecipeNameChange then keeps the original item.
            return recipeFeedbackItem.Clone() as RecipeFeedbackItem;
        }

        private void RaiseRecipeValueDataChanged()
        {
            // The same event RaiseDataChanged publishes, raised here for recipe-value changes.
            EventPublisher?.Publish(new RecipeServiceDataChangedArgs());
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            // Exposes the whole recipe validator table rather than a subset for this ingredient.
            return RecipeValidators.GetAllValidationFunctions();
        }

        /// <summary>
        ///     Registers the simulation validation properties of the ingredient.
        /// </summary>
        private static void UpdateValidationFunctions()
        {
            var property = RecipeValue;

            // Registers RecipeValue, InputMin and InputMax for the "Ingredient" type.
            ValidationHelper.AddSimulationValidationProperties("Ingredient", new List<string>
            {
                property,
                "InputMin",
                "InputMax"
            });
        }

        /// <summary>
        /// Rewrites IngredientName to the current Name on every stored feedback item by replacing
        /// each list with renamed clones; every stored item must be a RecipeFeedbackItem or the
        /// cast throws.
        /// </summary>
        public void UpdateValidationIdentifierName()
        {
            foreach (var e in errors)
            {
                var recipeFeedbackItems = new List<IFeedbackItem>(e.Value.Count);
                foreach (var item in e.Value.Cast<RecipeFeedbackItem>())
                {
                    var clone = (RecipeFeedbackItem)item.Clone();
                    clone.IngredientName = Name;
                    recipeFeedbackItems.Add(clone);
                }

                // Entries whose list is empty are left as they were.
                if (recipeFeedbackItems.Any())
                {
                    errors[e.Key] = recipeFeedbackItems;
                }
            }
        }
        #endregion

    }
}
