/*
 * Loads and saves the recipe control settings and recipe binding data as JSON files in a given
 * folder. It attaches change handlers to loaded families, groups and ingredients, and publishes
 * EventPublisher events when recipes, ingredients or values change. LoadRecipeControl reads
 * RecipeControls.dat and rebuilds property bindings through the binding service. SaveRecipeControl
 * writes that file and then calls SaveRecipeBinding to write Recipe.Binding.dat. Cancel handlers
 * on families and groups veto duplicate names, and the ingredient handler resets input limits when
 * the variable type changes. Many helpers set IsDirty to true after publishing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.Recipe;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Utilities;
using VariableType = Bellero.DomainLayer.Interface.VariableTypes;
using System.IO;
using System.Windows;

namespace Bellero.DomainLayer.Services.Recipe
{
    internal partial class RecipeService
    {
        #region Internals

        /// <summary>
        /// Returns true when the "Value" property holds an IBinding whose source is not a variable
        /// binding source with both SourceObject and SourceProperty set. SaveRecipeBinding uses
        /// this to pick which ingredients' bindings are written.
        /// </summary>
        private bool IsUndefinedBinding(IIngredient ingredient)
        {
            // A null Properties collection, or no property named "Value", gives null here. Null
            // fails the IBinding test below, so the result is false.
            var value = ingredient.Properties?.FirstOrDefault(x => x.Name == "Value")?.Value;

            if (value is IBinding bindingSource)
            {
                // Any other kind of source, such as a target binding, becomes null after this cast
                // and is reported as undefined (true).
                var varibleBinding = bindingSource.Source as IVariableBindingSource;
                var source = varibleBinding;
                if (source != null && source.SourceObject != null && source.SourceProperty != null)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

       
        /// <summary>
        /// The control is created through the factory before the file is read, so recipeControl is
        /// never left null. When the file is missing it keeps the factory defaults and IsDirty is
        /// set.
        /// </summary>
        private void LoadRecipeControl(string path)
        {
            string filePath = Path.Combine(path, "RecipeControls.dat");
            recipeControl = factory.CreateRecipeControl();

            if (File.Exists(filePath))
            {

                string recipeControlValue = File.ReadAllText(filePath);


                // If the text does not deserialize to a dictionary, the fields keep their
                // defaults, but the binding lookup below still runs. The keys from Name to
                // RecipeDataDirection are required, and a missing key makes the indexer throw.
                // DataLocation and EncryptDatabase are optional and keep their defaults when
                // absent.
                if (JsonHelper.Deserialize(recipeControlValue) is IDictionary<string, object> json)
                {
                    if (json["RecipeControls"] is Dictionary<string, object> recipeControlData)
                    {
                        recipeControl.Name = recipeControlData["Name"] as string;
                        // The value is parsed with the invariant culture, so the stored text "12"
                        // always becomes 12. Non-numeric text throws FormatException.
                        recipeControl.ID = int.Parse(recipeControlData["ID"].ToString(), CultureInfo.InvariantCulture);
                        recipeControl.FamilyID = int.Parse(recipeControlData["FamilyID"].ToString(), CultureInfo.InvariantCulture);
                        recipeControl.GroupID = int.Parse(recipeControlData["GroupID"].ToString(), CultureInfo.InvariantCulture);
                        recipeControl.RecipeID = int.Parse(recipeControlData["RecipeID"].ToString(), CultureInfo.InvariantCulture);
                        // Enum.Parse accepts a member name or a numeric string and is
                        // case-sensitive. An unknown name throws ArgumentException.
                        recipeControl.ExportImportDataLocation = (RecipeExportImportDataLocation)Enum.Parse(typeof (RecipeExportImportDataLocation), recipeControlData["ExportImportDataLocation"].ToString());
                        recipeControl.ExportImportFolderName = recipeControlData["ExportImportFolderName"] as string;
                        recipeControl.RecipeDataDirection = (RecipeDataDirectionType)Enum.Parse(typeof (RecipeDataDirectionType), recipeControlData["RecipeDataDirection"].ToString());

                        if (recipeControlData.ContainsKey("DataLocation"))
                            recipeControl.DataLocation = (DataLocation)Enum.Parse(typeof (DataLocation), recipeControlData["DataLocation"].ToString());

                        if (recipeControlData.ContainsKey("EncryptDatabase"))
                            recipeControl.EncryptDatabase = bool.Parse(recipeControlData["EncryptDatabase"].ToString());
                    }
                }

                // Bindings are looked up by the control's ID as an invariant string under the
                // "Recipe" category. If the JSON was not read, this is the factory's default ID.
                var dicBindingInfo = this.targetService.BindingService.GetGlobalLoadData(recipeControl.ID.ToString(CultureInfo.InvariantCulture), "Recipe");
                if (dicBindingInfo != null)
                {
                    foreach (var item in dicBindingInfo)
                    {
                        // sourceType stays empty when there is no "Source" entry or when the
                        // source matches none of the four interfaces. The binding service then
                        // receives the empty string.
                        string sourceType = string.Empty;

                        var dictSources = new Dictionary<string, object>();

                        if (item.Value.ContainsKey("Source"))
                        {
                            var source = item.Value["Source"];

                            // Recipe control sources and recipe ingredient sources both map to the
                            // same "Recipe" type.
                            if (source is IVariableBindingSource)
                                sourceType = "Variable";
                            else if (source is ITargetBindingSource)
                                sourceType = "Target";
                            else if (source is IRecipeControlBindingSource || source is IRecipeIngredientBindingSource)
                                sourceType = "Recipe";
                            else if(source is IAlarmBindingSource)
                                sourceType = "Alarm";

                            // Only the source's SourceValue is passed on, not the source object
                            // itself.
                            dictSources.Add("Source", source.SourceValue);

                        }

                        // The converter is wrapped in its own dictionary under a "Source" key, the
                        // same shape used for the binding source.
                        if (item.Value.ContainsKey("Converter"))
                        {
                            var convertors = new Dictionary<string, object>();
                            var convertor = item.Value["Converter"];
                            convertors.Add("Source", convertor.SourceValue);
                            dictSources.Add("Converter", convertors);
                        }
                        ((IPropertyCollectionCore)recipeControl.Properties)[item.Key] = this.targetService.BindingService.CreateAndSync(sourceType, dictSources);
                    }
                }
            }
            else
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Replaces recipeFamilies with what dbConnector loads from the path. Events are published
        /// in a fixed order: one binding-add event per ingredient, then a groups-added event per
        /// family, then a single families-added event at the end.
        /// </summary>
        private void LoadRecipeFamilies(string path)
        {
            recipeFamilies = dbConnector.Load(path).ToObservableCollection();

            foreach (IRecipeFamily recipeFamily in recipeFamilies)
            {
                // WeakEventManager keeps only a weak reference to this handler, while ingredients
                // below subscribe with an ordinary event handler.
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(recipeFamily, PropertyChangedCancelEvent, OnRecipeFamilyCancelPropertyChanged);

                foreach (IRecipeGroup group in recipeFamily.Groups)
                {
                    WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(group, PropertyChangedCancelEvent, OnRecipeGroupCancelPropertyChanged);

                    foreach (IIngredient ingredient in group.Ingredients)
                    {
                        ingredient.PropertyChanged += OnPropertyChanged;

                        // Load Binding.
                        EventPublisher.Publish(new RecipeIngredientBindingAddEvent(new RecipeIngredientBindingChangedArgs(ingredient, string.Empty)));
                    }
                }

                EventPublisher.Publish(new RecipeGroupsAddedEvent(recipeFamily.Groups, false));
            }

            EventPublisher.Publish(new RecipeFamiliesAddedEvent(recipeFamilies, false));
        }

        /// <summary>
        /// Positions are list indices, and nextOrder is applied after the removal. For example,
        /// with [A,B,C,D], moving 0 to 2 removes A to give [B,C,D], then inserts it at 2 to give
        /// [B,C,A,D]. An index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        private void MoveIngredient(int familyID, int groupID, int currentOrder, int nextOrder)
        {
            IRecipeGroup group = FindRecipeGroupByID(groupID, familyID);
            if (group == null)
            {
                // A missing group, or Ingredients that is not an IList, leaves the order unchanged
                // without an error.
                return;
            }

            var ingredients = group.Ingredients as IList<IIngredient>;

            if (ingredients == null)
            {
                return;
            }

            IIngredient itemAtOrderCurrent = ingredients[currentOrder];

            ingredients.RemoveAt(currentOrder);
            ingredients.Insert(nextOrder, itemAtOrderCurrent);
        }

        /// <summary>
        /// Reacts only to "Value" and "OverwriteInputRange" changes on a concrete Ingredient. Any
        /// other sender or property is ignored.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "Value" && args.PropertyName != "OverwriteInputRange")
            {
                return;
            }

            var ingredient = sender as Ingredient;
            if (ingredient == null)
            {
                return;
            }

            switch (args.PropertyName)
            {
                case "Value":
                    // When OldVariableType is empty or does not parse, the old type is
                    // (VariableType)0. Enum.TryParse also accepts numeric text.
                    var oldVariableType = (VariableType)0;
                    VariableType variableType;
                    if (!string.IsNullOrEmpty(ingredient.OldVariableType))
                    {
                        oldVariableType = Enum.TryParse(ingredient.OldVariableType, out variableType) ? variableType : 0;
                    }

                    // A "Value" change with an unchanged variable type does nothing. Only a type
                    // change resets the limits and clears the values.
                    VariableType newType = GetVariableType(ingredient.VariableType);

                    // On a type change the range override is cleared and the limits are reset.
                    // Numeric types get zero limits, with "0.0" for LREAL and REAL so the text
                    // matches the type's format. Other types get empty limits.
                    if (oldVariableType != newType)
                    {
                        if(IsNumericVariableType(newType))
                        {
                            ingredient.OverwriteInputRange = false;

                            if (newType == VariableType.LREAL || newType == VariableType.REAL)
                            {
                                ingredient.InputMax = "0.0";
                                ingredient.InputMin = "0.0";
                            }
                            else
                            {
                                ingredient.InputMax = "0";
                                ingredient.InputMin = "0";
                            }
                        }
                        else
                        {
                            ingredient.OverwriteInputRange = false;
                            ingredient.InputMax = string.Empty;
                            ingredient.InputMin = string.Empty;
                        }

                        // Iterates a copy of RecipeValues and clears every recipe's text, so no
                        // recipe keeps a value entered for the previous type.
                        foreach (var recipeValue in ingredient.RecipeValues.ToList())
                        {
                            recipeValue.RecipeValueText = string.Empty;
                        }

                        // The variable-changed event is published, and IsDirty set, only when the
                        // type actually changed.
                        RaiseEventForVariableChanged(ingredient.Name);
                    }

                    break;

                // Turning the override off resets the limits to zero in the type's format, for
                // example "0.0" for REAL. Turning it on leaves both limits empty.
                case "OverwriteInputRange":
                    if (!ingredient.OverwriteInputRange)
                    {
                        VariableType type = GetVariableType(ingredient.VariableType);
                        if (type == VariableType.LREAL || type == VariableType.REAL)
                        {
                            ingredient.InputMax = "0.0";
                            ingredient.InputMin = "0.0";
                        }
                        else
                        {
                            ingredient.InputMax = "0";
                            ingredient.InputMin = "0";
                        }
                    }
                    else
                    {
                        ingredient.InputMax = string.Empty;
                        ingredient.InputMin = string.Empty;
                    }

                    break;
            }
        }

        /// <summary>
        /// Cancels a family rename when any loaded family already has that name, compared
        /// case-sensitively. The renamed family's own current name also counts. When recipeFamilies
        /// is null, the comparison null &gt; 0 is false and nothing is cancelled.
        /// </summary>
        private void OnRecipeFamilyCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name" && sender is RecipeFamily)
            {
                var name = e.Value.ToString();
                e.Cancel = recipeFamilies?.Where(x => x.Name.Equals(name))?.Count() > 0;
            }
        }

        /// <summary>
        /// Group names are checked only within the group's own family, through
        /// FindRecipeGroupByName with its FamilyID.
        /// </summary>
        private void OnRecipeGroupCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name" && sender is IRecipeGroup)
            {
                var name = e.Value.ToString();
                var group = (IRecipeGroup)sender;
                e.Cancel = FindRecipeGroupByName(name, group.FamilyID) != null;
            }
        }

        private void RaiseEventForAddRecipes(IEnumerable<IRecipe> elements)
        {
            EventPublisher.Publish(new RecipesAddedEvent(elements));
        }

        private void RaiseEventForIngredientBinding(string familyName, string groupName, List<IIngredient> removeIngredients)
        {
            EventPublisher.Publish(new IngredientRemovedBindingEvent(familyName, groupName, removeIngredients));
        }

        private void RaiseEventForRemovedRecipeFamily(List<IRecipeFamily> removedFamiliesobj)
        {
            EventPublisher.Publish(new RecipeFamiliesBindingRemovedEvent(removedFamiliesobj));
            this.IsDirty = true;
        }

        private void RaiseEventForRemovedRecipes(int familyID, int groupID, IEnumerable<int> elements)
        {
            EventPublisher.Publish(new RecipesRemovedEvent(new Tuple<int, int, IEnumerable<int>>(familyID, groupID, elements)));
            this.IsDirty = true;
        }


        /// <summary>
        /// IsDirty is set even when group is null and no event is published.
        /// </summary>
        private void RaiseEventForReplacingRecipeValues(IRecipeGroup group)
        {
            if (group != null)
            {
                EventPublisher.Publish(new ReplacingRecipeValuesEvent(group));
            }

            this.IsDirty = true;
        }

        /// <summary>
        /// ReplaceExisting publishes the replacing event for the group. AddToExisting acts only
        /// when at least one recipe was added: it publishes the added recipes, then revalidates
        /// RecipeCount using the group's current count and the total recipe data. Any other choice
        /// does nothing.
        /// </summary>
        private void RaiseEventForUpdatedValue(ImportGroupChoice choice, IRecipeGroup group, List<IRecipe> recipes)
        {
            switch (choice)
            {
                case ImportGroupChoice.ReplaceExisting:
                    RaiseEventForReplacingRecipeValues(group);
                    break;

                case ImportGroupChoice.AddToExisting:
                    if (recipes.Count > 0)
                    {
                        RaiseEventForAddRecipes(recipes);
                        ValidateProperty("RecipeCount", group.Recipes.Count, group.FamilyID, group.ID);
                        ValidateTotalRecipeDataProperty(false);
                    }

                    break;
            }
        }

        /// <summary>
        /// Publishes the family, group and recipe IDs together with the ingredient name as one
        /// tuple, then marks the service dirty.
        /// </summary>
        public void RaiseEventForUpdateRecipeValue(int familyId, int groupId, int recipeId, string ingredientName)
        {
            EventPublisher.Publish(new RecipeValueUpdateEvent(new Tuple<int, int, int, string>(familyId, groupId, recipeId, ingredientName)));
            this.IsDirty = true;
        }

        private void RaiseEventForVariableChanged(string ingredientName)
        {
            EventPublisher.Publish(new IngredientVariableChangedEvent(ingredientName));
            this.IsDirty = true;
        }

        /// <summary>
        /// The name and label are copied first, so the lookup of the destination value below uses
        /// the imported recipe's name. Values are matched by ingredient name and then by recipe
        /// name. Ingredients or values with no match on either side are left unchanged.
        /// </summary>
        private void ReplaceExistingRecipeValues(IRecipeGroupImportModel group, IRecipeGroupInternal existingGroup, IRecipeImportModel recipe, IRecipe existingRecipe)
        {
            existingRecipe.Name = recipe.Name;
            existingRecipe.Label = recipe.Label;

            foreach (var ingredient in group.Ingredients)
            {
                var target = existingGroup.FindIngredientsByName(ingredient.Name);

                if (target != null)
                {
                    var sourceRecipeValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Name == recipe.Name);
                    var destinationRecipeValue = target.RecipeValues.FirstOrDefault(x => x.Recipe.Name == existingRecipe.Name);

                    if (destinationRecipeValue != null && sourceRecipeValue != null)
                    {
                        destinationRecipeValue.RecipeValueText = sourceRecipeValue.RecipeValueText;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a JSON object with an optional "RecipeControl" entry and a "RecipeFamily" list.
        /// Each family holds its bindings plus Name, Id and a RecipeGroup list, and each group
        /// holds Name, Id, a Recipe dictionary and a RecipeIngredient list. isBound is set only by
        /// non-empty control bindings or by written ingredient bindings. When nothing sets it, the
        /// file is overwritten with "{}".
        /// </summary>
        private void SaveRecipeBinding(string path)
        {
            var isBound = false;
            Dictionary<string, object> json = new Dictionary<string, object>();
            Dictionary<string, object> recipeControlBind = new Dictionary<string, object>();
            var filePath = Path.Combine(path, "Recipe.Binding.dat");

            recipeControlBind = BindingProperty(this.RecipeControl as RecipeControl);

            if (recipeControlBind != null && recipeControlBind.Count > 0)
            {
                json.Add("RecipeControl", recipeControlBind);
                isBound = true;
            }

            List<Dictionary<string, object>> recipeFamilyBind = new List<Dictionary<string, object>>();

            foreach (var items in this.RecipeFamilies)
            {
                Dictionary<string, object> recipeFamilyBinding = new Dictionary<string, object>();

                Dictionary<string, object> recipeGroupBinding = new Dictionary<string, object>();

                Dictionary<string, object> recipesBinding = new Dictionary<string, object>();

                Dictionary<string, object> recipeIngredientBinding = new Dictionary<string, object>();


                // The family's binding dictionary also serves as the container for Name, Id and
                // RecipeGroup. Dictionary.Add throws if BindingProperty already returned one of
                // those keys, and the same holds for groups below.
                recipeFamilyBinding = BindingProperty(items as RecipeFamily);

                List<Dictionary<string, object>> recipeGroupData = new List<Dictionary<string, object>>();

                foreach (var group in items.Groups)
                {
                    recipeGroupBinding = BindingProperty(group as RecipeGroup);
                    recipesBinding = new Dictionary<string, object>();

                    // Each recipe's bindings are kept under its name, so one recipe does not
                    // replace another's and a group without recipes writes an empty entry.
                    foreach (var recipe in group.Recipes)
                    {
                        recipesBinding[recipe.Name] = BindingProperty(recipe as Models.Recipe.Recipe);
                    }

                    List<Dictionary<string, object>> recipeIngredientData = new List<Dictionary<string, object>>();
                    foreach (var ingredient in group.Ingredients)
                    {
                        // Only ingredients that IsUndefinedBinding reports as true are written,
                        // and only when they have at least one binding property. Name is added so
                        // the entry can be matched back to its ingredient.
                        if (IsUndefinedBinding(ingredient))
                        {
                            recipeIngredientBinding = BindingProperty(ingredient as Ingredient);
                            if (recipeIngredientBinding.Count > 0)
                            {
                                recipeIngredientBinding.Add("Name", ingredient.Name);
                                recipeIngredientData.Add(recipeIngredientBinding);
                                isBound = true;
                            }
                        }
                    }

                    recipeGroupBinding.Add("Name", group.Name);
                    recipeGroupBinding.Add("Id", group.ID);
                    recipeGroupBinding.Add("Recipe", recipesBinding);
                    recipeGroupBinding.Add("RecipeIngredient", recipeIngredientData);

                    recipeGroupData.Add(recipeGroupBinding);
                }

                recipeFamilyBinding.Add("Name", items.Name);
                recipeFamilyBinding.Add("Id", items.ID);

                recipeFamilyBinding.Add("RecipeGroup", recipeGroupData);
                recipeFamilyBind.Add(recipeFamilyBinding);
            }

            json.Add("RecipeFamily", recipeFamilyBind);

            string bindingResult = "{}";

            if (isBound)
            {
                bindingResult = JsonHelper.Serialize(json,false);
            }

            File.WriteAllText(filePath, bindingResult);
        }

        /// <summary>
        /// The control file is written before the binding file, and both go into the same folder.
        /// </summary>
        private void SaveRecipeControl(string path)
        {
            var json = this.recipeControl.GetSaveDictionary();
            var controlValue = JsonHelper.Serialize(json,false);
            string filePath = Path.Combine(path, "RecipeControls.dat");
            File.WriteAllText(filePath, controlValue);

            this.SaveRecipeBinding(path);
        }

        /// <summary>
        /// First pairs each pasted recipe value's recipe with the text
        /// GetMatchingRecipeValueFromCopiedIngredient returns from the copied values, then writes
        /// those texts. Recipes are matched by reference, since == on an interface type compares
        /// references. If several values share one recipe, only the first is updated.
        /// </summary>
        private void SyncRecipeValuesOfPastedIngredient(List<IRecipeValue> copiedRecipeValues, IIngredient pastedInstance)
        {
            var recipeTuples = new List<Tuple<IRecipe, string>>();
            foreach (var pastedIngredientRecipeValue in pastedInstance.RecipeValues)
            {
                recipeTuples.Add(new Tuple<IRecipe, string>(pastedIngredientRecipeValue.Recipe, GetMatchingRecipeValueFromCopiedIngredient(copiedRecipeValues, pastedIngredientRecipeValue.Recipe)));
            }

            foreach (var item in recipeTuples)
            {
                var recipe = pastedInstance.RecipeValues.FirstOrDefault(x => x.Recipe == item.Item1);
                if (recipe != null)
                    recipe.RecipeValueText = item.Item2;
            }
        }
        /// <summary>
        /// Acts only when dataValue equals the storage value cast to int. An unsupported storage
        /// adds an ERROR-level "ERROR_INVALID_STORAGE" entry, and a supported one adds the same
        /// identifier at level None. A property that is missing or not an IBindableProperty is
        /// skipped.
        /// </summary>
        private void UpdateError(IDataModel model, string propertyName, int dataValue, RecipeExportImportDataLocation storage, bool isSupported)
        {
            var bindableProperty = model.Properties.GetProperty(propertyName) as IBindableProperty;
            if (dataValue == (int)storage)
            {
                if (!isSupported)
                {
                    bindableProperty?.AddError(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_INVALID_STORAGE", string.Empty));
                }
                else
                {
                    bindableProperty?.AddError(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_STORAGE", string.Empty));
                }
            }
        }
        /// <summary>
        /// Update Group Data
        /// </summary>
        private IRecipeGroup UpdateGroupData(int familyID, int groupID, int index, IIngredient ingredient, out IList<IIngredient> updatedList)
        {
            // updatedList is always assigned, and stays empty when the group is not found or is
            // not an IRecipeGroupInternal, in which case null is returned.
            var group = FindRecipeGroupByID(groupID, familyID) as IRecipeGroupInternal;

            updatedList = new List<IIngredient>();

            if (group == null)
            {
                return null;
            }

            updatedList.Add(ingredient);
            // An index greater than the collection's count throws ArgumentOutOfRangeException.
            group.IngredientObservableCollection.Insert(index, ingredient);

            // Load Binding.
            EventPublisher.Publish(new RecipeIngredientBindingAddEvent(new RecipeIngredientBindingChangedArgs(ingredient, string.Empty)));

            // The order is: insert, publish the binding-add event, let the group update for the
            // new ingredient, then publish the ingredient's current errors.
            group.UpdateForNewIngredients(new List<IIngredient> { ingredient });

            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((ingredient as IValidate).GetErrorsOrEmpty()));

            return group;
        }
        #endregion
    }
}
