/*
 * Maintains the recipe model tree of families, groups, recipes and ingredients, rooted in the
 * recipeFamilies collection. The bulk Add methods take dictionaries of serialized data and hand
 * them to the factory, which builds the models and fills in their names, IDs and child data. They
 * then attach the models to their parents, hook weak cancel-property handlers, publish add events
 * and re-run the count and total-data validations. The Create methods build a single item with a
 * generated or checked name and the next free ID. The export methods pass the current control and
 * tree to RecipeImportExport and report the outcome as feedback, while the constructor marks the
 * service dirty on data-change events.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Services.Recipe;
using System.Linq;
using System.Windows;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Helper;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.SharedInterfaces;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Services.Recipe.ApplicationLimit;

namespace Bellero.DomainLayer.Services.Recipe
{
	/// <summary>
	/// service for Application Layer to access domain layer for Recipe Control.
	/// </summary>
	internal partial class RecipeService : CoreServiceBase, IProjectChangeHandlers, IRecipeService
	{
        
		#region Class constants definition

		/// <summary>
		/// Used by every Add and Create method; the Add methods call it through a null-conditional,
		/// so a null factory yields no items there, while the Create methods call it directly.
		/// </summary>
		public IRecipeFactory factory;

		/// <summary>
		/// Suffix appended to a new item's name to form its Label; for example "Recipe1" gets the
		/// label "Recipe1Label".
		/// </summary>
		private const string Label = "Label";

		/// <summary>
		/// Event name passed to WeakEventManager; it must match the name of the cancelable
		/// property-changed event on IDataModel, or the handler is never attached.
		/// </summary>
		private const string PropertyChangedCancelEvent = "PropertyChangedCancelEvent";

		#endregion


		#region Class fields definition

		private IReadOnlyCollection<EnumValueItem> _recipeControlExportImportDataLocationTypes;

		private IApplicationEnvService appService;

		private IRecipeDbConnector dbConnector;

		/// <summary>
		/// Stores the maximum number of recipe ingredients
		/// </summary>
		private int maxRecepieIngredients;

		/// <summary>
		/// Stores the maximum total tada count of all recipes
		/// </summary>
		private int maxRecipeTotalDataCount;

		private bool? previousEncriptionEnabled = null;

		private string previousDataLocation = string.Empty;

		private string projectLocation;

		private IDictionary<string, object> recipeBindingDictionary;

		/// <summary>
		/// Exposed through RecipeControl and passed to the exporter; after additions the methods
		/// cast it to IValidate to refresh its errors.
		/// </summary>
		private IRecipeControl recipeControl;

		/// <summary>
		/// Collection of recipe families
		/// </summary>
		private ObservableCollection<IRecipeFamily> recipeFamilies;

		/// <summary>
		/// Resolved once in the constructor; the export methods read its VariableService.
		/// </summary>
		private ITargetService targetService;

        #endregion


        #region Constructors definition

        /// <summary>
        /// Initializes a new instance of the RecipeService class 
        /// </summary>
        public RecipeService(IRecipeDbConnector dbConnector, IRecipeFactory recipeFactory, IApplicationEnvService appService, IScriptAccessService script)
		{
			this.dbConnector = dbConnector;
			this.factory = recipeFactory;
			this.appService = appService;
			// Any recipe data change published on the event handler marks the service dirty.
			EventHandler.Subscribe<RecipeServiceDataChangedArgs>(args =>
			{
				IsDirty = true;
			});
			EventHandler?.Subscribe<VariableDataTypeModifiedBindingEvent>(x =>
			{
				IsDirty = true;
			});

			// Resolved from the locator at construction time, so ITargetService has to be
			// registered before this service is created.
			targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

			UpdateValidationFunctions();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Resolved from the locator on every access rather than being cached.
		/// </summary>
		public IRecipeApplicationLimit RecipeApplicationLimit => DomainServiceLocator.Default.Resolve<IRecipeApplicationLimit>();

		/// <summary>
		/// Gets the recipecontrol
		/// </summary>
		public IRecipeControl RecipeControl
		{
			get
			{
				return this.recipeControl;
			}
		}

		/// <summary>
		/// Gets the collection of recipe families
		/// </summary>
		public IEnumerable<IRecipeFamily> RecipeFamilies
		{
			get
			{
				return this.recipeFamilies;
			}
		}

        /// <summary>
        /// Gets the service type
        /// </summary>
        internal override ServiceType ServiceType => ServiceType.RECIPE;

        /// <summary>
        /// Gets the next available recipe family ID.
        /// </summary>
        private int NextAvailableRecipeFamilyID
		{
			get
			{
				// An empty collection starts numbering at 1.
				if (!this.recipeFamilies.Any())
				{
					return 1;
				}

				int familyID = 1;
				// Returns the lowest positive ID not yet used by any family; with IDs {1, 2, 4} it
				// returns 3, and with {1, 2, 3} it returns 4. Each probe scans the whole
				// collection.
				for (int i = 1; i <= int.MaxValue; i++)
				{
					familyID = i;
					if (!this.recipeFamilies.Any(x => x.ID.Equals(familyID)))
					{
						break;
					}
				}

				return familyID;
			}
		}
		#endregion

		#region Public methods definition
		/// <summary>
		/// Add recipe families
		/// </summary>
		public void AddRecipeFamilies(List<IDictionary<string, object>> familiesData)
		{
			// A null list does nothing, and no events or validation run.
			if (familiesData != null)
			{
				var newFamiliesList = new List<IRecipeFamily>();
				foreach (IDictionary<string, object> familyData in familiesData)
				{
					var groupsDataList = new List<IDictionary<string, object>>();
					string name = string.Empty;
					int id = 0;
					// The factory fills groupsDataList, name and id from the dictionary, and those
					// values are assigned to the returned family below.
					IRecipeFamily newFamily = this.factory?.CreateRecipeFamilyFromData(familyData, groupsDataList, ref name, ref id);

					if (newFamily != null)
					{
						newFamily.ID = id;
						newFamily.Name = name;
						this.recipeFamilies.Add(newFamily);
						newFamiliesList.Add(newFamily);

						// Passing isInternalCall makes each nested group raise its own add event,
						// and it skips the batch event and total validation; those run once for
						// the whole family batch after this loop.
						AddRecipeGroups(groupsDataList, isInternalCall: true);

						// A weak handler, so the subscription does not keep the family alive
						// through this service.
						WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(newFamily, PropertyChangedCancelEvent, OnRecipeFamilyCancelPropertyChanged);
					}
				}

				// One add event for all families created in this call, followed by a refresh of
				// control errors and the total-data check.
				RaiseEventForAddedRecipeFolders(newFamiliesList);
				(this.RecipeControl as IValidate)?.GetErrors();

				ValidateTotalRecipeDataProperty(false);
			}
		}

		/// <summary>
		/// Add recipe groups
		/// </summary>
		public void AddRecipeGroups(List<IDictionary<string, object>> groupsData, bool isInternalCall = false)
		{
			if (groupsData != null)
			{
				IList<IRecipeGroup> newRecipeGroupList = new List<IRecipeGroup>();
				foreach (var groupData in groupsData)
				{
					var recipesDataList = new List<IDictionary<string, object>>();
					var ingredientsDataList = new List<IDictionary<string, object>>();
					string name = string.Empty;
					int id = 0;
					// The factory fills the recipe and ingredient data lists, the name and the ID
					// that are assigned to the group next.
					IRecipeGroupInternal newGroup = this.factory?.CreateRecipeGroupFromData(groupData, 0, recipesDataList, ingredientsDataList, ref name, ref id) as IRecipeGroupInternal;

					if (newGroup != null)
					{
						newGroup.ID = id;
						newGroup.Name = name;
						newRecipeGroupList.Add(newGroup);

						(FindRecipeFamilyByID(newGroup.FamilyID) as IRecipeFamilyInternal)?.AddRecipeGroup(newGroup);

						if (recipesDataList.Count > 0)
						{
							foreach (var recipeData in recipesDataList)
							{
								string recipeName = string.Empty;
								int recipeId = 0;
								IRecipe newRecipe = this.factory?.CreateRecipeFromData(recipeData, newGroup.FamilyID, newGroup.ID, ref recipeName,
									ref recipeId);

								if (newRecipe != null)
								{
									newRecipe.ID = recipeId;
									newRecipe.Name = recipeName;
									newGroup.Recipes.Add(newRecipe);
								}
							}

							// Called once with the full recipe list after all recipes from the
							// data are added.
							newGroup.UpdateForNewRecipes(newGroup.Recipes);
						}

						if (ingredientsDataList.Count > 0)
						{
							// Ingredients are inserted at 0, 1, 2 and so on, so they keep the
							// order of the data list; failed creations do not advance the index.
							int newIngredientIndex = 0;
							foreach (var ingredientData in ingredientsDataList)
							{
								var recipeValues = new List<IRecipeValue>();
								string ingredientName = string.Empty;
								var ingredient = this.factory?.CreateIngredientFromData(ingredientData, newGroup.FamilyID, newGroup.ID, recipeValues, this, ref ingredientName);

								if (ingredient != null)
								{
									ingredient.Name = ingredientName;
									ingredient.PropertyChanged += OnPropertyChanged;
									newGroup.InsertIngredient(newIngredientIndex, ingredient);
									// The binding event is published before the new ingredient's
									// recipe values are synchronized with the values the factory
									// collected into recipeValues.
									EventPublisher.Publish(new RecipeIngredientBindingAddEvent(new RecipeIngredientBindingChangedArgs(ingredient, string.Empty)));
									newGroup.UpdateForNewIngredients(new List<IIngredient>() { ingredient });
									this.SyncRecipeValuesOfPastedIngredient(recipeValues, ingredient);
									EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((ingredient as IValidate).GetErrorsOrEmpty()));
									ingredient.Synchronize();
									newIngredientIndex++;
								}
							}
						}

						// For internal calls each group is announced once here; otherwise the
						// whole batch is announced once after the loop.
						if (isInternalCall)
						{
							// For internal calls the caller, AddRecipeFamilies, publishes no group
							// events, so each group is announced here.
							RaiseEventForAddedRecipeGroups(new List<IRecipeGroup>() { newGroup });
						}
						WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(newGroup, PropertyChangedCancelEvent, OnRecipeGroupCancelPropertyChanged);
						// Ingredient and recipe counts are validated for each group as it is
						// built.
						ValidateProperty("RecipeIngredientCount", newGroup.Ingredients.Count(), newGroup.FamilyID, newGroup.ID);
						ValidateProperty("RecipeCount", newGroup.Recipes.Count, newGroup.FamilyID, newGroup.ID);
					}
				}

				if (!isInternalCall)
				{
					RaiseEventForAddedRecipeGroups(newRecipeGroupList);
					(this.RecipeControl as IValidate)?.GetErrors();

					ValidateTotalRecipeDataProperty(false);
				} 
			}
		}

		/// <summary>
		/// Add recipe ingredients
		/// </summary>
		public void AddRecipeIngredients(List<IDictionary<string, object>> ingredientsData)
		{
			if (ingredientsData != null)
			{
				IList<IIngredient> modifiedIngredients = new List<IIngredient>();
				int groupId = 0;
				int familyId = 0;
				// Family and group IDs come from the first entry only, so every ingredient in the
				// list is added to that one group. If that group is missing, nothing is added.
				this.GetFamilyAndGroupIDFromIngredientData(ingredientsData.FirstOrDefault(), ref familyId, ref groupId);
				var group = FindRecipeGroupByID(groupId, familyId) as IRecipeGroupInternal;

				if (group == null)
				{
					return;
				}

				foreach (var ingredientData in ingredientsData)
				{
					var recipeValues = new List<IRecipeValue>();
					string name = string.Empty;
					var ingredient = this.factory?.CreateIngredientFromData(ingredientData, familyId, groupId, recipeValues, this, ref name);

					if (ingredient != null)
					{
						// The group's own IDs overwrite whatever the factory derived for the
						// ingredient.
						ingredient.FamilyID = group.FamilyID;
						ingredient.GroupID = group.ID;
						ingredient.Name = name;
						ingredient.PropertyChanged += OnPropertyChanged;
						group.AddIngredient(ingredient);
						EventPublisher.Publish(new RecipeIngredientBindingAddEvent(new RecipeIngredientBindingChangedArgs(ingredient, string.Empty)));
						group.UpdateForNewIngredients(new List<IIngredient>() { ingredient });
						this.SyncRecipeValuesOfPastedIngredient(recipeValues, ingredient);
						modifiedIngredients.Add(ingredient);
						EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((ingredient as IValidate).GetErrorsOrEmpty()));
					}
				}

				// Count change and update events are raised once for the whole batch, after all
				// ingredients are in the group.
				RaiseEventForIngredientsCountChange(group);
				RaiseEventForUpdateIngredients(
				group,
				modifiedIngredients,
				RecipeEnums.IngredientUpdateType.AddIngredients);
				ValidateProperty("RecipeIngredientCount", group.Ingredients.Count(), group.FamilyID, group.ID);
				ValidateTotalRecipeDataProperty(false);

				// The added ingredients are synchronized last, after events and validation.
				modifiedIngredients.Synchronize();
			}
		}

		/// <summary>
		/// Add recipes
		/// </summary>
		public void AddRecipes(List<IDictionary<string, object>> recipesData, Dictionary<int, Dictionary<string, string>> recipeDictionary)
		{
			if (recipesData != null)
			{
				IList<IRecipe> newRecipes = new List<IRecipe>();
				int groupId = 0;
				int familyId = 0;
				// As with ingredients, the first entry decides the target group for all recipes in
				// the list.
				this.GetFamilyAndGroupIDFromRecipeData(recipesData.FirstOrDefault(), ref familyId, ref groupId);
				var group = FindRecipeGroupByID(groupId, familyId) as IRecipeGroupInternal;

				if (group == null)
				{
					return;
				}

				foreach (var recipeData in recipesData)
				{
					string name = string.Empty;
					int id = 0;
					IRecipe newRecipe = this.factory?.CreateRecipeFromData(recipeData, familyId, groupId, ref name, ref id);

					if (newRecipe != null)
					{
						newRecipe.ID = id;
						newRecipe.Name = name;
						group.Recipes.Add(newRecipe);
						newRecipes.Add(newRecipe);

						Dictionary<string, string> routineInputDictionary;
						// recipeDictionary is keyed by recipe ID and maps ingredient names to
						// value text. A recipe with no entry gets its default values through
						// UpdateForNewRecipes. A recipe with an entry gets each named ingredient's
						// value set directly, and UpdateForNewRecipes is not called for it.
						recipeDictionary.TryGetValue(newRecipe.ID, out routineInputDictionary);

						if (routineInputDictionary == null)
						{
							group.UpdateForNewRecipes(new List<IRecipe>() { newRecipe });
						}
						else
						{
							foreach (var item in routineInputDictionary)
							{
								// Names that match no ingredient in the group are skipped.
								var ingredient = group.FindIngredientsByName(item.Key);

								if (ingredient != null)
								{
									// Reuses an existing value for this recipe if there is one,
									// otherwise creates and attaches a new value before setting
									// its text.
									var recipeValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(newRecipe));

									if (recipeValue != null)
									{
										recipeValue.RecipeValueText = item.Value;
									}
									else
									{
										RecipeValue newRecipeValue = new RecipeValue(newRecipe, null);
										ingredient.AddRecipeValue(newRecipeValue);
										newRecipeValue.RecipeValueText = item.Value;
									}
								}
							}
						}
					}
				}

				// One add event for all recipes created, then the error refresh, the group's
				// recipe-count check and the total-data check.
				RaiseEventForAddRecipes(newRecipes);
				(this.RecipeControl as IValidate)?.GetErrors();
				ValidateProperty("RecipeCount", group.Recipes.Count, group.FamilyID, group.ID);
				ValidateTotalRecipeDataProperty(false);
			}
		}

		/// <summary>
		/// Create ingredient
		/// </summary>
		public IIngredient CreateIngredient(int familyID, int groupID, int index, string name = null)
		{
			// Builds the ingredient, then UpdateGroupData places it at index and returns the
			// affected group together with the list of ingredients whose data changed.
			var ingredientObject = this.CreateIngredientInternal(familyID, groupID, index, name);

			IList<IIngredient> modifiedIngredients = new List<IIngredient>();
			// The empty list above is replaced by the out argument.
			IRecipeGroup modifiedGroup = this.UpdateGroupData(familyID, groupID, index, ingredientObject, out modifiedIngredients);
			this.RaiseEventForIngredientsCountChange(modifiedGroup);
			this.RaiseEventForUpdateIngredients(
			modifiedGroup,
			modifiedIngredients,
			RecipeEnums.IngredientUpdateType.AddIngredients);
			ValidateProperty("RecipeIngredientCount", modifiedGroup.Ingredients.Count(), modifiedGroup.FamilyID, modifiedGroup.ID);
			ValidateTotalRecipeDataProperty(false);
			return ingredientObject;
		}

		/// <summary>
		/// Create recipe inside a group
		/// </summary>
		public IRecipe CreateRecipe(int familyID, int groupID, string name = null)
		{
			// An empty name is replaced by a generated one, scoped to the family and group through
			// the tuple. A supplied name already used in that group returns null and creates
			// nothing.
			if (string.IsNullOrEmpty(name))
			{
				name = NamingServiceHelper.GetNextAvailableName(this, "Recipe1", int.MaxValue, CopyModelType.Recipe, null, new Tuple<int, int>(familyID, groupID));
			}
			else if (!string.IsNullOrEmpty(name) && this.FindRecipeByName(name, familyID, groupID) != null)
			{
				return null;
			}

			// The recipe is built and numbered before the group lookup, so if the group is missing
			// it is discarded and null is returned.
			var recipe = this.factory.CreateRecipe(this.GetNextAvailableRecipeID(familyID, groupID));
			recipe.FamilyID = familyID;
			recipe.GroupID = groupID;
			recipe.Name = name;
			recipe.Label = name + Label;

			var group = this.FindRecipeGroupByID(groupID, familyID) as IRecipeGroupInternal;

			if (group == null)
			{
				return null;
			}

			group.Recipes.Add(recipe);
			group.UpdateForNewRecipes(new List<IRecipe>() { recipe });
			RaiseEventForAddRecipes(new List<IRecipe>() { recipe });
			(this.RecipeControl as IValidate)?.GetErrors();
			ValidateTotalRecipeDataProperty(false);
			return recipe;
		}

		/// <summary>
		/// Create recipe family
		/// </summary>
		public IRecipeFamily CreateRecipeFamily(string name = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				// Generated names are checked across all families, since no parent scope is
				// passed.
				name = NamingServiceHelper.GetNextAvailableName(this, "RecipeFamily1", int.MaxValue, CopyModelType.RecipeFamily);
			}
			else if (!string.IsNullOrEmpty(name) && this.FindRecipeFamilyByName(name) != null)
			{
				return null;
			}

			// The family gets the lowest free family ID, computed by NextAvailableRecipeFamilyID.
			var newFamily = this.factory.CreateRecipeFamily(this.NextAvailableRecipeFamilyID);
			newFamily.Name = name;
			newFamily.Label = name + Label;
			this.recipeFamilies.Add(newFamily);
			WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(newFamily, PropertyChangedCancelEvent, OnRecipeFamilyCancelPropertyChanged);
			RaiseEventForAddedRecipeFolders(new List<IRecipeFamily>() { newFamily });
			(this.RecipeControl as IValidate)?.GetErrors();
			ValidateTotalRecipeDataProperty(false);
			return newFamily;
		}

		/// <summary>
		/// Create recipe group
		/// </summary>
		public IRecipeGroup CreateRecipeGroup(int familyID, string name = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				// The family ID passed here scopes the generated name to that family's groups.
				name = NamingServiceHelper.GetNextAvailableName(this, "RecipeGroup1", int.MaxValue, CopyModelType.RecipeGroup, null, familyID);
			}
			else if (!string.IsNullOrEmpty(name) && this.FindRecipeGroupByName(name, familyID) != null)
			{
				return null;
			}

			// The group is built before the family is checked; if no family matches familyID, null
			// is returned and the group is not added anywhere.
			var group = this.factory.CreateRecipeGroup(this.GetNextAvailableGroupID(familyID));
			group.FamilyID = familyID;
			group.Name = name;
			group.Label = name + Label;

			var family = this.FindRecipeFamilyByID(familyID) as IRecipeFamilyInternal;

			if (family == null)
			{
				return null;
			}

			family.AddRecipeGroup(group);
			WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(group, PropertyChangedCancelEvent, OnRecipeGroupCancelPropertyChanged);
			RaiseEventForAddedRecipeGroups(new List<IRecipeGroup>() { group });
			(this.RecipeControl as IValidate)?.GetErrors();
			// Unlike family and recipe creation, no total-data validation runs after a group is
			// created.
			return group;
		}

		/// <summary>
		/// Checks whether the given name already exists or not
		/// </summary>
		/// <remarks>
		/// This method to be used only to rules validation for properties
		/// </remarks>
		public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
		{
			// Returns true only when an item with that name is found in the scope given for the
			// model type; other model types return false.
			switch (modelType)
			{
				case CopyModelType.RecipeFamily:
					if (this.FindRecipeFamilyByName(suggestedNewName) == null)
					{
						return false;
					}
					return true;
				case CopyModelType.RecipeGroup:
					int native;
					// A group name is looked up only when additionalInfo's text parses to an int
					// family ID, such as 3 or "3". Otherwise the switch breaks and the method
					// returns false.
					if (additionalInfo != null && int.TryParse(additionalInfo.ToString(), out native))
					{
						if (this.FindRecipeGroupByName(suggestedNewName, native) == null)
						{
							return false;
						}
						return true;
					}

					break;
				case CopyModelType.Recipe:
					return this.DoesSuggestedRecipeNameExist(suggestedNewName, additionalInfo);
				case CopyModelType.Ingredient:
					return this.DoesSuggestedIngredientNameExist(suggestedNewName, additionalInfo);
			}

			return false;
		}

		/// <summary>
		/// Exports recipe family to a csv file
		/// </summary>
		public bool ExportRecipeFamily(IRecipeFamily recipeFamily, string folderPath, string fileExtension, string delimiter)
		{
			// The exporter adds its messages to this list.
			var resultMessages = new List<string>();
			var recipeDataExportImport = new RecipeImportExport();
			var result = recipeDataExportImport.ExportRecipeFamily(
			this.recipeControl,
			recipeFamily,
			folderPath,
			fileExtension,
			delimiter,
			this.GetBrandName(),
			this.targetService.VariableService,
			resultMessages);

			// On failure the fixed unsuccessful-export message is shown; on success the text comes
			// from CreateSuccessString.
			if (!result)
			{
				this.CreateFeedbackInformation(RecipeConstants.Message_UnSuccess_Export);
				return result;
			}

			// The second flag is true for family export and false for group export.
			this.CreateFeedbackInformation(this.CreateSuccessString(false, true));
			return result;
		}

		/// <summary>
		/// Exports recipe group to a csv file
		/// </summary>
		public bool ExportRecipeGroup(IRecipeGroup recipeGroup, string folderPath, string fileName, string fileExtension, string delimiter)
		{
			var resultMessages = new List<string>();
			var recipeDataExportImport = new RecipeImportExport();
			// The group's parent family is looked up by FamilyID so that its name can be passed to
			// the exporter.
			var family = this.FindRecipeFamilyByID(recipeGroup.FamilyID);

			var result = recipeDataExportImport.ExportRecipeGroup(
			this.recipeControl,
			family.Name,
			recipeGroup,
			folderPath,
			fileName,
			fileExtension,
			delimiter,
			this.GetBrandName(),
			this.targetService.VariableService,
			resultMessages);

			// Same feedback handling as family export: on failure the unsuccessful-export message
			// is shown and false is returned.
			if (!result)
			{
				this.CreateFeedbackInformation(RecipeConstants.Message_UnSuccess_Export);
				return result;
			}

			this.CreateFeedbackInformation(this.CreateSuccessString(false, false));
			return result;
		}
		#endregion
	}
}
