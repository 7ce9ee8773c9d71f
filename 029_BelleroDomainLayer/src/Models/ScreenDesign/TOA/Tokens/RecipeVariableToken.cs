/*
 * Resolves a script token that points at a recipe family, group or ingredient as a dotted path
 * such as Family.Group.Ingredient in the "@Recipe" namespace. Both constructors build Target: one
 * from saved dictionary entries (names, or ids looked up in the recipe service), the other from
 * parsed script text. Each then lets a name read from a stored binding source override Target.
 * Subscribed recipe removal, ingredient-add and rename events compare the affected names against
 * the dot-split segments of ActualName and call UpdateModifiedScreen on a match; renames also
 * rewrite Target. Save and binding dictionaries are filled with family and group ids and names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
	public sealed class RecipeVariableToken : VariableToken<PropertyObjectNameChanged, IngredientRemovedBindingEvent>
	{
		/// <summary>
		/// The numeric values are relied on: each value is the segment index of that object type in
		/// a path, and value + 1 is the expected segment count. Family 0, group 1, ingredient 2, so
		/// "Bread.Dough.Salt" resolving to an ingredient needs 3 segments.
		/// </summary>
		private enum RecipeObjectType
		{
			RecipeFamily,
			RecipeGroup,
			Ingredient,
			Unknown = -1
		}

		/// <summary>
		/// Tells UpdateSourceOnRename how Target must change after a rename event.
		/// </summary>
		private enum UpdateSourceOnRenameResult
		{
			NothingToDo,
			RemoveUndefined,
			UpdateName
		}

		/// <summary>
		/// The three subscription tokens are kept so UnsubscribeEvents can release them; each stays
		/// null if there was no ServiceEventHandler when subscribing.
		/// </summary>
		private IEventSubscriptionToken familiesDeletedEvent;

		private IEventSubscriptionToken groupsDeletedEvent;

		private IEventSubscriptionToken ingredientAddToken;

		public override IEnumerable<IPropertyObject> Objects => base.Service.RecipeService.RecipeFamilies;

		public IVariableService VariableService => base.Service?.VariableService;

		protected override string Namespace => "@Recipe";

		protected override string TypeString => "Recipe";

		/// <summary>
		/// Target is first taken from SelectedObjectName, then replaced by a path rebuilt from the
		/// family, group and ingredient entries, and finally by the binding source name. Example:
		/// FamilyName "Bread", GroupId 2 naming group "Dough" in that family, IngredientName "Salt"
		/// gives "Bread.Dough.Salt".
		/// </summary>
		public RecipeVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
			: base(service, parentNode, data, rootObject)
		{
			base.IsBindingSupport = true;
			base.Type = TokenTypes.RecipeVariable;
			InitializeAdditionalEvent();
			string selectedObjectName = default(string);
			TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", data, out selectedObjectName);
			string recipeTargetName = ObjectTypeHelper.GetRecipeTargetName(selectedObjectName, base.Service);
			if (!string.IsNullOrEmpty(recipeTargetName))
			{
				base.Target = recipeTargetName;
			}
			string targetPath = string.Empty;
			bool pathEnded = false;
			string familyName = string.Empty;
			// With no FamilyName entry the name is looked up from FamilyId; with neither, no path
			// is built.
			if (!TOAHelper.GetStringPropertiesFromDictionary("FamilyName", data, out familyName))
			{
				int familyId = default(int);
				if (TOAHelper.GetIntPropertiesFromDictionary("FamilyId", data, out familyId))
				{
					familyName = base.Service?.RecipeService?.FindRecipeFamilyByID(familyId)?.Name;
				}
				else
				{
					pathEnded = true;
				}
			}
			if (!string.IsNullOrEmpty(familyName))
			{
				targetPath = familyName;
			}
			else
			{
				// An empty or unresolved family name leaves targetPath empty, so Target keeps the
				// SelectedObjectName value.
				pathEnded = true;
			}
			if (!pathEnded)
			{
				string groupName = string.Empty;
				if (!TOAHelper.GetStringPropertiesFromDictionary("GroupName", data, out groupName))
				{
					int groupId = default(int);
					if (TOAHelper.GetIntPropertiesFromDictionary("GroupId", data, out groupId))
					{
						// The group id is searched only among the groups of the family already
						// named in targetPath.
						groupName = base.Service?.RecipeService?.FindRecipeFamilyByName(targetPath)
							?.Groups
							.FirstOrDefault((IRecipeGroup x) => x.ID == groupId)
							?.Name;
					}
					else
					{
						pathEnded = true;
					}
				}
				if (!string.IsNullOrEmpty(groupName))
				{
					targetPath += $".{groupName}";
				}
				else if (!pathEnded)
				{
					// A group entry that exists but yields no name discards the family part as
					// well, so Target is left unchanged; a missing group entry instead stops at
					// the family-only path.
					targetPath = string.Empty;
					pathEnded = true;
				}
			}
			if (!pathEnded)
			{
				string ingredientName = string.Empty;
				// No IngredientName entry keeps the Family.Group path; an empty one discards the
				// whole path.
				if (TOAHelper.GetStringPropertiesFromDictionary("IngredientName", data, out ingredientName))
				{
					if (!string.IsNullOrEmpty(ingredientName))
					{
						targetPath += $".{ingredientName}";
					}
					else
					{
						targetPath = string.Empty;
						pathEnded = true;
					}
				}
			}
			if (!string.IsNullOrEmpty(targetPath))
			{
				base.Target = targetPath;
			}
			// Runs last so a name from the stored binding wins over the dictionary values.
			GetSourceName();
		}

		/// <summary>
		/// Splits the script text into target path and property; the target is mapped through
		/// GetRecipeTargetName only when the token is not undefined.
		/// </summary>
		public RecipeVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
			: base(service, parentNode, node)
		{
			base.IsBindingSupport = true;
			base.Type = TokenTypes.RecipeVariable;
			InitializeAdditionalEvent();
			Tuple<string, string> targetAndProperty = GetTargetAndProperty(base.ScriptNode?.ToString());
			base.Target = targetAndProperty.Item1;
			base.Property = targetAndProperty.Item2;
			if (!base.IsUndefined)
			{
				string recipeTargetName = ObjectTypeHelper.GetRecipeTargetName(targetAndProperty.Item1, base.Service);
				if (!string.IsNullOrEmpty(recipeTargetName))
				{
					base.Target = recipeTargetName;
				}
			}
			GetSourceName();
		}

		/// <summary>
		/// Replaces Target with the binding-derived name only when that name is non-empty and
		/// differs ordinally.
		/// </summary>
		private void GetSourceName()
		{
			string sourceNameFromBinding = GetSourceNameFromBinding();
			if (!string.IsNullOrEmpty(sourceNameFromBinding) && string.CompareOrdinal(sourceNameFromBinding, base.Target) != 0)
			{
				base.Target = sourceNameFromBinding;
			}
		}

		public static RecipeVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
		{
			IDictionary<string, object> data = TOAHelper.CreateDefaultDictionary();
			return new RecipeVariableToken(service, parentNode, data, rootObject);
		}

		public override string ToScript()
		{
			return Namespace + "." + ObjectTypeHelper.GetRecipeTargetCodeGenerateName(base.Target) + "." + base.Property;
		}

		/// <summary>
		/// Besides the base subscriptions, releases the family-removed, group-removed and
		/// ingredient-add subscriptions.
		/// </summary>
		public override void UnsubscribeEvents()
		{
			base.UnsubscribeEvents();
			if (base.ServiceEventHandler != null)
			{
				base.ServiceEventHandler.Unsubscribe(familiesDeletedEvent);
				base.ServiceEventHandler.Unsubscribe(groupsDeletedEvent);
				base.ServiceEventHandler.Unsubscribe(ingredientAddToken);
			}
		}

		/// <summary>
		/// This token's subscriptions are dropped first; the clone built from the clone dictionary
		/// subscribes anew through its constructor.
		/// </summary>
		protected override IToken CloneInternal()
		{
			UnsubscribeEvents();
			return new RecipeVariableToken(base.Service, base.ParentNode, GetCloneDictionary(false), base.PropertyObject);
		}

		/// <summary>
		/// Writes the property and an Ingredient binding identifier at the top level and inside a
		/// nested "Source" dictionary. Family and group ids and names come from the resolved
		/// ingredient, or else are parsed from SelectedObjectName. With neither, they fall back to
		/// -1 ids and empty names.
		/// </summary>
		protected override IDictionary<string, object> GetBindingSourceDictionary()
		{
			IDictionary<string, object> dictionary = new Dictionary<string, object>();
			IIngredient ingredient = GetSelectedObject() as IIngredient;
			dictionary["Property"] = base.Property;
			dictionary.Add("RecipeBindingIdentifier", RecipeBindingType.Ingredient.ToString());
			Dictionary<string, object> value = new Dictionary<string, object> {
				{
					"RecipeBindingIdentifier",
					RecipeBindingType.Ingredient.ToString()
				}
			};
			dictionary.Add("Source", value);
			if (ingredient != null)
			{
				dictionary.Add("IngredientName", ingredient.Name);
				dictionary.Add("FamilyId", ingredient.FamilyID);
				dictionary.Add("FamilyName", base.Service?.RecipeService?.FindRecipeFamilyByID(ingredient.FamilyID)?.Name);
				dictionary.Add("GroupId", ingredient.GroupID);
				dictionary.Add("GroupName", base.Service?.RecipeService?.FindRecipeGroupByID(ingredient.GroupID, ingredient.FamilyID)?.Name);
			}
			else if (base.SelectedObjectName != null)
			{
				GetRecipeBindingSourceValues(ref dictionary, base.SelectedObjectName);
			}
			else
			{
				dictionary.Add("IngredientName", "");
				dictionary.Add("FamilyId", -1);
				dictionary.Add("FamilyName", "");
				dictionary.Add("GroupId", -1);
				dictionary.Add("GroupName", "");
			}
			return dictionary;
		}

		protected override string GetBindingTypeName()
		{
			return "Recipe";
		}

		/// <summary>
		/// After the base fills the dictionary, SelectedObjectName is rewritten to its
		/// code-generate form; if that form is empty, the base values are kept and nothing is
		/// added. Family and group data come from the resolved ingredient, or else are parsed from
		/// the original SelectedObjectName.
		/// </summary>
		protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
		{
			base.GetSaveDictionaryInternal(dictionary, needValidationID);
			string selectedObjectName = default(string);
			if (TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", dictionary, out selectedObjectName))
			{
				string recipeTargetCodeGenerateName = ObjectTypeHelper.GetRecipeTargetCodeGenerateName(selectedObjectName);
				if (string.IsNullOrEmpty(recipeTargetCodeGenerateName))
				{
					return;
				}
				dictionary["SelectedObjectName"] = recipeTargetCodeGenerateName;
				IIngredient ingredient = GetSelectedObject() as IIngredient;
				if (ingredient == null)
				{
					GetRecipeBindingSourceValues(ref dictionary, selectedObjectName);
					return;
				}
				dictionary.Add("FamilyId", ingredient.FamilyID);
				dictionary.Add("FamilyName", base.Service?.RecipeService?.FindRecipeFamilyByID(ingredient.FamilyID)?.Name);
				dictionary.Add("GroupId", ingredient.GroupID);
				dictionary.Add("GroupName", base.Service?.RecipeService?.FindRecipeGroupByID(ingredient.GroupID, ingredient.FamilyID)?.Name);
				dictionary.Add("IngredientName", ingredient.Name);
			}
		}

		/// <summary>
		/// Resolves Target to a recipe object; the path returned alongside is not used.
		/// </summary>
		protected override IPropertyObject GetSelectedObjectInternal()
		{
			string ingredientPath = default(string);
			return ObjectTypeHelper.GetRecipeTargetObject(base.Target, base.Service, out ingredientPath);
		}

		/// <summary>
		/// Looks up the stored binding by screen id, screen identifier, binding id and "Recipe",
		/// builds a binding source from its nested "Source" entry, synchronizes it and returns its
		/// ElementName without the last dot segment. Returns empty without SelectedObjectName or a
		/// root screen model.
		/// </summary>
		protected override string GetSourceNameFromBinding()
		{
			if (!string.IsNullOrEmpty(base.SelectedObjectName) && base.RootScreenModel != null)
			{
				int id = base.RootScreenModel.Id;
				string identifier = base.RootScreenModel.Identifier;
				IDictionary<string, object> bindingSource = base.Service?.BindingService?.GetBindingSource(id, identifier, GetBindingID(), TypeString);
				if (bindingSource?.Count > 0 && bindingSource.ContainsKey("Source"))
				{
					IBindingSource createdSource = base.Service.BindingService.CreateBindingSource(GetBindingTypeName(), bindingSource["Source"] as IDictionary<string, object>);
					createdSource?.Synchronize();
					List<string> nameSegments = createdSource?.ElementName?.Split('.')?.ToList();
					// LastIndexOf of the last element is its final index, so this removes the last
					// segment: "A.B.C" becomes "A.B". A single segment gives an empty string, so
					// GetSourceName keeps Target.
					nameSegments?.RemoveAt(nameSegments?.LastIndexOf(nameSegments?.LastOrDefault() ?? string.Empty) ?? 0);
					return string.Join(".", nameSegments ?? new List<string>());
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Subscribes three extra handlers: families removed, groups removed and ingredient binding
		/// added. Each handler only compares names and may call UpdateModifiedScreen.
		/// </summary>
		protected override void InitializeAdditionalEvent()
		{
			base.InitializeAdditionalEvent();
			familiesDeletedEvent = base.ServiceEventHandler?.Subscribe(delegate(RecipeFamiliesBindingRemovedEvent x)
			{
				UpdateFamiliesSourceOnRemove(x);
			});
			groupsDeletedEvent = base.ServiceEventHandler?.Subscribe(delegate(RecipeGroupsBindingRemovedEvent x)
			{
				UpdateGroupsSourceOnRemove(x);
			});
			ingredientAddToken = base.ServiceEventHandler?.Subscribe(delegate(RecipeIngredientBindingAddEvent args)
			{
				UpdateIngredient(args.EventArgs);
			});
		}

		/// <summary>
		/// A name counts as valid only when it resolves to a family, group or ingredient and its
		/// segment count matches that depth. Example: "Bread.Dough" resolving to a group has 2
		/// segments = 1 + 1, so the result is false. Anything that resolves to no recipe type stays
		/// invalid.
		/// </summary>
		protected override bool IsInvalidSelectedObjectName(string objectName)
		{
			bool result = true;
			string[] nameSegments = objectName?.Split('.') ?? new string[0];
			string recipeTargetName = default(string);
			RecipeObjectType recipeObjectType = GetRecipeObjectType(ObjectTypeHelper.GetRecipeTargetObject(objectName, base.Service, out recipeTargetName));
			if (recipeObjectType != RecipeObjectType.Unknown)
			{
				result = (nameSegments.Length != (int)(recipeObjectType + 1));
			}
			return result;
		}

		/// <summary>
		/// Acts only on a three-segment ActualName. It needs either the family name or the group
		/// name to match, and the third segment to be among the removed ingredient names.
		/// </summary>
		protected override void UpdateSourceOnRemove(object args)
		{
			IngredientRemovedBindingEvent ingredientRemovedBindingEvent = args as IngredientRemovedBindingEvent;
			if (ingredientRemovedBindingEvent != null)
			{
				string[] nameSegments = base.ActualName?.Split('.') ?? new string[0];
				if (nameSegments.Count() == 3 && (string.CompareOrdinal(ingredientRemovedBindingEvent.FamilyName, nameSegments[0]) == 0 || string.CompareOrdinal(ingredientRemovedBindingEvent.GroupName, nameSegments[1]) == 0) && ingredientRemovedBindingEvent.Ingredients.Select((IIngredient ing) => ing.Name).Contains(nameSegments[2]))
				{
					UpdateModifiedScreen();
				}
			}
		}

		/// <summary>
		/// The screen-modified check runs before the segments are rewritten. The renamed object's
		/// type gives the segment index to replace. Example: ActualName "Bread.Dough.Salt" with
		/// group "Dough" renamed to "Mix" gives Target "Bread.Mix.Salt".
		/// </summary>
		protected override void UpdateSourceOnRename(object args)
		{
			PropertyObjectNameChangedArgs renameArgs = (args as PropertyObjectNameChanged)?.EventArgs;
			if (renameArgs == null)
			{
				return;
			}
			RecipeObjectType recipeObjectType = GetRecipeObjectType(renameArgs.Source);
			if (recipeObjectType != RecipeObjectType.Unknown)
			{
				CheckModifiedScreen(recipeObjectType, renameArgs.OldName, renameArgs.Source);
				string[] strings = base.ActualName?.Split('.') ?? new string[0];
				switch (UpdateSourceOnRenameSub(renameArgs, (int)recipeObjectType, ref strings))
				{
				case UpdateSourceOnRenameResult.RemoveUndefined:
					base.Target = base.Target.RemoveIfStartsWith("[undefined]", StringComparison.Ordinal);
					break;
				case UpdateSourceOnRenameResult.UpdateName:
				{
					// The "[undefined]" prefix is put back on the first segment so an undefined
					// token stays marked after the rejoin.
					if (base.IsUndefined)
					{
						strings[0] = "[undefined]" + strings[0];
					}
					StringBuilder stringBuilder = new StringBuilder(strings[0]);
					foreach (string item in strings.Skip(1))
					{
						stringBuilder.Append(".").Append(item);
					}
					base.Target = stringBuilder.ToString();
					break;
				}
				}
			}
		}

		/// <summary>
		/// Matches either the old or the new name at the renamed object's depth, plus the parent
		/// names above it. Family: first segment. Group: second segment, and the first segment must
		/// be the group's owning family. Ingredient: handled by UpdateModifiedIngredient.
		/// </summary>
		private void CheckModifiedScreen(RecipeObjectType recipeObjectType, string oldName, IPropertyObject propertyObject)
		{
			string[] nameSegments = base.ActualName?.Split('.') ?? new string[0];
			switch (recipeObjectType)
			{
			case RecipeObjectType.Ingredient:
			{
				IIngredient ingredient = propertyObject as IIngredient;
				UpdateModifiedIngredient(oldName, nameSegments, ingredient);
				break;
			}
			case RecipeObjectType.RecipeFamily:
			{
				IRecipeFamily recipeFamily = propertyObject as IRecipeFamily;
				if (nameSegments.Length >= 1 && recipeFamily != null && (string.CompareOrdinal(oldName, nameSegments[0]) == 0 || string.CompareOrdinal(recipeFamily.Name, nameSegments[0]) == 0))
				{
					UpdateModifiedScreen();
				}
				break;
			}
			case RecipeObjectType.RecipeGroup:
			{
				IRecipeGroup recipeGroup = propertyObject as IRecipeGroup;
				if (recipeGroup == null)
				{
					break;
				}
				IRecipeFamily recipeFamily = base.Service?.RecipeService?.FindRecipeFamilyByID(recipeGroup.FamilyID);
				if (nameSegments.Count() < 2 || (string.CompareOrdinal(oldName, nameSegments[1]) != 0 && string.CompareOrdinal(recipeGroup.Name, nameSegments[1]) != 0))
				{
					break;
				}
				if (string.CompareOrdinal(recipeFamily?.Name, nameSegments[0]) == 0)
				{
					UpdateModifiedScreen();
				}
				break;
			}
			}
		}

		/// <summary>
		/// Strips every "[undefined]" marker, then resolves ids for the path. Group and ingredient
		/// entries start as -1 and empty and are only filled when the path is deep enough. Relies
		/// on the id list having an entry for the family and, for deeper paths, the group.
		/// </summary>
		private void GetRecipeBindingSourceValues(ref IDictionary<string, object> dictionary, string objectValue)
		{
			string targetPath = new StringBuilder(objectValue).Replace("[undefined]", string.Empty).ToString();
			IList<int> recipeTargetObjectIds = ObjectTypeHelper.GetRecipeTargetObjectIds(targetPath, base.Service);
			string[] nameSegments = targetPath.Split('.');
			// Example: "Bread.Dough.Salt" gives FamilyId ids[0], FamilyName "Bread", GroupId
			// ids[1], GroupName "Dough", IngredientName "Salt".
			dictionary["FamilyId"] = recipeTargetObjectIds[0];
			dictionary["FamilyName"] = nameSegments[0];
			dictionary["GroupId"] = -1;
			dictionary["GroupName"] = string.Empty;
			dictionary["IngredientName"] = string.Empty;
			if (nameSegments.Length > 1)
			{
				dictionary["GroupId"] = recipeTargetObjectIds[1];
				dictionary["GroupName"] = nameSegments[1];
			}
			if (nameSegments.Length > 2)
			{
				dictionary["IngredientName"] = nameSegments[2];
			}
		}

		/// <summary>
		/// Maps the object to its path depth; anything else is Unknown.
		/// </summary>
		private RecipeObjectType GetRecipeObjectType(IPropertyObject propertyObject)
		{
			if (propertyObject is IRecipeFamily)
			{
				return RecipeObjectType.RecipeFamily;
			}
			if (propertyObject is IRecipeGroup)
			{
				return RecipeObjectType.RecipeGroup;
			}
			if (propertyObject is IIngredient)
			{
				return RecipeObjectType.Ingredient;
			}
			return RecipeObjectType.Unknown;
		}

		/// <summary>
		/// Calls UpdateModifiedScreen when the first segment of ActualName is among the removed
		/// family names.
		/// </summary>
		private void UpdateFamiliesSourceOnRemove(object args)
		{
			List<IRecipeFamily> removedFamilies = (args as RecipeFamiliesBindingRemovedEvent)?.EventArgs?.ToList();
			if (removedFamilies != null)
			{
				IEnumerable<string> values = from family in removedFamilies
				select family.Name;
				string[] nameSegments = base.ActualName?.Split('.') ?? new string[0];
				if (nameSegments.Length >= 1 && values.Contains(nameSegments[0]))
				{
					UpdateModifiedScreen();
				}
			}
		}

		/// <summary>
		/// Needs at least two segments, the event's family name equal to the first segment and the
		/// second segment among the removed group names.
		/// </summary>
		private void UpdateGroupsSourceOnRemove(object args)
		{
			RecipeGroupsBindingRemovedEvent recipeGroupsBindingRemovedEvent = args as RecipeGroupsBindingRemovedEvent;
			if (recipeGroupsBindingRemovedEvent != null)
			{
				string[] nameSegments = base.ActualName?.Split('.') ?? new string[0];
				if (nameSegments.Length >= 2)
				{
					IEnumerable<string> values = from x in recipeGroupsBindingRemovedEvent.Groups
					select x.Name;
					if (string.CompareOrdinal(recipeGroupsBindingRemovedEvent.FamilyName, nameSegments[0]) == 0 && values.Contains(nameSegments[1]))
					{
						UpdateModifiedScreen();
					}
				}
			}
		}

		/// <summary>
		/// Acts only when the ingredient's family and group both resolve and all three names equal
		/// a three-segment ActualName.
		/// </summary>
		private void UpdateIngredient(RecipeIngredientBindingChangedArgs args)
		{
			IIngredient ingredient = args?.Source as IIngredient;
			if (ingredient != null)
			{
				IRecipeFamily recipeFamily = base.Service?.RecipeService.FindRecipeFamilyByID(ingredient.FamilyID);
				IRecipeGroup recipeGroup = base.Service?.RecipeService?.FindRecipeGroupByID(ingredient.GroupID, ingredient.FamilyID);
				if (recipeFamily != null && recipeGroup != null)
				{
					string[] nameSegments = base.ActualName?.Split('.') ?? new string[0];
					if (nameSegments.Count() == 3 && string.CompareOrdinal(recipeFamily.Name, nameSegments[0]) == 0 && string.CompareOrdinal(recipeGroup.Name, nameSegments[1]) == 0 && string.CompareOrdinal(ingredient.Name, nameSegments[2]) == 0)
					{
						UpdateModifiedScreen();
					}
				}
			}
		}

		/// <summary>
		/// Needs at least three segments. The old or new ingredient name must equal the third, and
		/// the current group and family names the second and first.
		/// </summary>
		private void UpdateModifiedIngredient(string oldName, string[] sp, IIngredient ingredient)
		{
			if (sp.Length >= 3 && ingredient != null)
			{
				IRecipeFamily recipeFamily = base.Service?.RecipeService?.FindRecipeFamilyByID(ingredient.FamilyID);
				IRecipeGroup recipeGroup = base.Service?.RecipeService?.FindRecipeGroupByID(ingredient.GroupID, ingredient.FamilyID);
				if ((string.CompareOrdinal(oldName, sp[2]) == 0 || string.CompareOrdinal(ingredient?.Name, sp[2]) == 0) && string.CompareOrdinal(recipeGroup?.Name, sp[1]) == 0 && string.CompareOrdinal(recipeFamily?.Name, sp[0]) == 0)
				{
					UpdateModifiedScreen();
				}
			}
		}

		/// <summary>
		/// index is the segment position of the renamed object's type. An empty OldName marks an
		/// object becoming defined: an undefined token whose segment already equals the new name
		/// gets RemoveUndefined. Otherwise a segment equal to the old name is overwritten in the
		/// caller's array and UpdateName is returned. Too few segments or no match gives
		/// NothingToDo.
		/// </summary>
		private UpdateSourceOnRenameResult UpdateSourceOnRenameSub(PropertyObjectNameChangedArgs targetArgs, int index, ref string[] strings)
		{
			if (targetArgs?.Source != null && targetArgs != null && targetArgs.OldName != null && strings != null)
			{
				if (strings.Length > index)
				{
					if (string.IsNullOrEmpty(targetArgs.OldName))
					{
						if (base.IsUndefined && string.CompareOrdinal(strings[index], targetArgs.Source.Name) == 0)
						{
							return UpdateSourceOnRenameResult.RemoveUndefined;
						}
					}
					else if (string.CompareOrdinal(strings[index], targetArgs.OldName) == 0)
					{
						strings[index] = targetArgs.Source.Name;
						return UpdateSourceOnRenameResult.UpdateName;
					}
				}
				return UpdateSourceOnRenameResult.NothingToDo;
			}
			return UpdateSourceOnRenameResult.NothingToDo;
		}
	}
}
