/*
 * Migrates recipe configuration from the legacy recipe XML into the domain layer's recipe service.
 * Migrate first sets the recipe data direction. If any RecipeFamily nodes exist, it then creates
 * families, then each family's groups, then each group's recipes and ingredients, and finally
 * applies the recipe control settings. The _recipeValues list is filled while recipes are read and
 * is consumed while ingredients are built. For that reason a group's recipes must be migrated
 * before its ingredients. Each ingredient's Value property is bound to a variable looked up by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30
{
    internal class RecipeServiceMigrate : IMigrateServiceRecipe
    {
        private readonly IRecipeServiceReader _recipeServiceReader;
        /// <summary>
        /// Each tuple holds a migrated recipe, an ingredient name and the raw value text. The list
        /// grows across every group for the whole run and is never cleared, so MigrateIngredients
        /// filters it by the recipe's family and group IDs.
        /// </summary>
        private readonly List<Tuple<IRecipe, string, string>> _recipeValues = new List<Tuple<IRecipe, string, string>>();
        private readonly IDomainLayer _domainLayer;
        private readonly IServiceLocator _serviceLocator;

        public RecipeServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
            // The recipe reader is resolved once here; the target service reader is resolved
            // later, inside Migrate.
            _recipeServiceReader = serviceLocator.Resolve<IRecipeServiceReader>();
        }   

        public IRecipeFamily GetRecipeFamilyByName(string recipeFamilyByName)
        {
            return _domainLayer.ProjectService.TargetService.RecipeService.FindRecipeFamilyByName(recipeFamilyByName);
        }

        public IRecipeGroup GetRecipeGroupByName(string recipeGroupByName, int familyId)
        {
            return _domainLayer.ProjectService.TargetService.RecipeService.FindRecipeGroupByName(recipeGroupByName, familyId);
        }

        /// <summary>
        /// Progress is reported at 48 before any recipe work starts.
        /// </summary>
        public void Migrate()
        {
            Helper.ReportProgress(48, "Migrating Recipe...");

            var recipeDataDirection = GetRecipeDataDirectionType(_serviceLocator.Resolve<ITargetServiceReader>().GetRecipeDataDirection());
            // The data direction is stored even when no families exist. The early return below
            // then skips both family and recipe control migration.
            _domainLayer.ProjectService.TargetService.RecipeService.RecipeControl.RecipeDataDirection = recipeDataDirection;

            var recipeFamilyNavigator = _recipeServiceReader.ServiceXmlNavigator.Select(
                              "/SoImagine/Services/RecipeService/RecipeFamilies/RecipeFamily");
            if (recipeFamilyNavigator.Count == 0)
            {
                return;
            }

            MigrateRecipeFamilies(recipeFamilyNavigator);
            MigrateRecipeControl();
        }

        /// <summary>
        /// Builds nested dictionaries in the form Source → {Type "Binding", Source → identifier
        /// description}. It hands them to the binding service under the "Variable" kind and sets
        /// the result on the property. The variable ID travels as "Expression"; SetIngredientValue
        /// passes 0 when no variable was found.
        /// </summary>
        private void CreateVariableBinding(string variableName, int variableID, IProperty variableProperty)
        {
            var bindingSource = new Dictionary<string, object>
                                    {
                                        {"Type", "IdentifierName"},
                                        {"VariableName", variableName},
                                        {"Property", "Value"},
                                        {"Expression", variableID},
                                        {"ObjectType", "Variable"}
                                    };

            var binding = new Dictionary<string, object>
                              {
                                  {"Type", "Binding"},
                                  {"Source", bindingSource}
                              };

            var bindingData = new Dictionary<string, object>
                                  {
                                      {"Source", binding}
                                  };

            (variableProperty as Bellero.DomainLayer.Models.ScreenDesign.Properties.Property)
                .SetBinding(_domainLayer.ProjectService.TargetService?.BindingService.Create(
                                "Variable", bindingData));
        }

        /// <summary>
        /// Only an exact, case-sensitive "Recipe-Ingredient" maps to Recipe_Ingredient. Any other
        /// text, including an empty string, maps to Ingredient_Recipe.
        /// </summary>
        private RecipeEnums.RecipeDataDirectionType GetRecipeDataDirectionType(string recipeDataDirection)
        {
            return recipeDataDirection.Equals("Recipe-Ingredient") ? RecipeEnums.RecipeDataDirectionType.Recipe_Ingredient : RecipeEnums.RecipeDataDirectionType.Ingredient_Recipe;
        }

        /// <summary>
        /// Ingredient IDs restart at 0 for every group and follow document order, so a group with
        /// three ingredients gets 0, 1 and 2. IsEditable, Order and UseVariableInputRange are
        /// applied only when they parse. Otherwise the values from CreateIngredient remain. Min and
        /// Max are copied as text without parsing.
        /// </summary>
        private List<IIngredient> MigrateIngredients(XPathNodeIterator ingredientsNode, int familyId, int groupId)
        {
            int ingredientId = 0;
            var ingredients = new List<IIngredient>();
            foreach (var ingredientNavigator in ingredientsNode)
            {
                var ingredientItem = _domainLayer.ProjectService.TargetService.RecipeService.CreateIngredient(
                    familyId, groupId, ingredientId++, null);
                ingredientItem.Name = ((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("Name");
                ingredientItem.Label = ((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("Label");
                bool isEditable;
                if (bool.TryParse(((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("IsEditable"), out isEditable))
                {
                    ingredientItem.InputMode = isEditable;
                }

                int order;
                if (int.TryParse(((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("Order"), out order))
                {
                    ingredientItem.Order = order;
                }

                bool useVariableInputRange;
                if (bool.TryParse(((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("UseVariableInputRange"), out useVariableInputRange))
                {
                    ingredientItem.OverwriteInputRange = useVariableInputRange;
                }

                // Binds the ingredient's Value property to the variable named in the XML before
                // the input range and recipe values are set.
                SetIngredientValue(ingredientItem, ((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("Variable"));

                ingredientItem.InputMin = ((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("Min");
                ingredientItem.InputMax = ((System.Xml.XPath.XPathNavigator)ingredientNavigator).GetStringValueFromProperty("Max");

                // Example: recipe R1 in family 1, group 2 carries RecipeValue
                // IngredientName="Speed", Value="10", which gives the tuple (R1, "Speed", "10").
                // The ingredient named "Speed" in family 1, group 2 then gets text "10" for R1.
                // Tuples with empty or null value text are skipped.
                var recipeValuesWithIngredient =
                    _recipeValues.Where(
                        x =>
                        x.Item2 == ingredientItem.Name && x.Item1.FamilyID == familyId && x.Item1.GroupID == groupId &&
                        !string.IsNullOrEmpty(x.Item3));
                foreach (var recipeValueItem in recipeValuesWithIngredient)
                {
                    // If the ingredient already holds a value for this recipe, for example from a
                    // repeated RecipeValue entry, the later text overwrites it instead of adding a
                    // second entry.
                    var existingRecipeValue =
                        ingredientItem.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipeValueItem.Item1));
                    if (existingRecipeValue != null)
                    {
                        existingRecipeValue.RecipeValueText = recipeValueItem.Item3;
                        continue;
                    }

                    // A new value is attached to the ingredient first, and its text is set
                    // afterwards.
                    var recipeValue = new RecipeValue(recipeValueItem.Item1, null);
                    ingredientItem.AddRecipeValue(recipeValue);
                    recipeValue.RecipeValueText = recipeValueItem.Item3;
                }

                ingredients.Add(ingredientItem);
            }

            return ingredients;
        }

        /// <summary>
        /// Reads only the first RecipeControl node and logs an error if there is none. Name is
        /// copied directly. FamilyID, GroupID and RecipeID are each set either as an integer or as
        /// a migrated binding.
        /// </summary>
        private void MigrateRecipeControl()
        {
            var recipeControlNavigator = _recipeServiceReader.ServiceXmlNavigator.SelectSingleNode(
                                           "/SoImagine/Services/RecipeService/RecipeControls/RecipeControl");
            if (recipeControlNavigator == null)
            {
                Helper.Log(EventLogEntryType.Error, "No recipe controls found.");
                return;
            }

            _domainLayer.ProjectService.TargetService.RecipeService.RecipeControl.Name = recipeControlNavigator.GetStringValueFromProperty("Name");
            SetIntValueOrSetBinding(recipeControlNavigator, "FamilyID");
            SetIntValueOrSetBinding(recipeControlNavigator, "GroupID");
            SetIntValueOrSetBinding(recipeControlNavigator, "RecipeID");

            // Recipe Export/Import properties are technically on RecipeFamily, but legacy BRASANO versions only supported
            // a single recipe family, so those props magically mapped over to RecipeControl.

            var recipeFamilyNavigator = _recipeServiceReader.ServiceXmlNavigator.Select("/SoImagine/Services/RecipeService/RecipeFamilies/RecipeFamily");
            // With no family, the export/import settings stay as they were and an error is logged.
            if (recipeFamilyNavigator.Count == 0)
            {
                Helper.Log(EventLogEntryType.Error, "Recipe Control recipe family not found.");
                return;
            }

             if (recipeFamilyNavigator.Count > 1)
            {
                Helper.Log(EventLogEntryType.Warning,
                                            "Multiple recipe families present. Using the first recipe family's Export/Import settings.");
            }

            // MoveNext must be called before Current returns the first family node; the count
            // check above ensures one exists.
            recipeFamilyNavigator.MoveNext();
            var recipeFamily = recipeFamilyNavigator.Current;

            int exportImportDataLocation;
            // Any parsed integer is cast to the enum without a range check, so a number outside
            // its defined members is stored as is. Text that does not parse leaves the current
            // location unchanged.
            if (int.TryParse(recipeFamily.GetStringValueFromProperty("ExportImportDataLocation"), out exportImportDataLocation))
            {
                _domainLayer.ProjectService.TargetService.RecipeService.RecipeControl.ExportImportDataLocation =
                    (RecipeEnums.RecipeExportImportDataLocation)exportImportDataLocation;
            }

            _domainLayer.ProjectService.TargetService.RecipeService.RecipeControl.ExportImportFolderName = recipeFamily.GetStringValueFromProperty("ExportImportFolderName");
        }

        /// <summary>
        /// When CreateRecipeFamily returns null, the failure is logged and that family's groups are
        /// skipped. A family with no groups is still created, with its label and description set.
        /// </summary>
        private void MigrateRecipeFamilies(XPathNodeIterator recipeFamilies)
        {
            foreach (System.Xml.XPath.XPathNavigator recipeFamilyNavigator in recipeFamilies)
            {
                var recipeName = recipeFamilyNavigator.GetStringValueFromProperty("Name");
                var recipeFamilyItem = _domainLayer.ProjectService.TargetService.RecipeService.CreateRecipeFamily(recipeName);
                if (recipeFamilyItem == null)
                {
                    Helper.Log(EventLogEntryType.Error, string.Format("Recipe Family {0} not found.", recipeName));
                    continue;
                }

                recipeFamilyItem.Label = recipeFamilyNavigator.GetStringValueFromProperty("Label");
                recipeFamilyItem.Description = recipeFamilyNavigator.GetStringValueFromProperty("Description");

                var recipeGroupsNode = recipeFamilyNavigator.Select("RecipeGroups/RecipeGroup");
                if (recipeGroupsNode.Count == 0)
                {
                    continue;
                }

                MigrateRecipeGroups(recipeGroupsNode, recipeFamilyItem.ID);
            }
        }

        private void MigrateRecipeGroups(XPathNodeIterator recipeGroups, int familyId)
        {
            // Groups are created with a null second argument, and their name, label and
            // description are set afterwards from the XML.
            foreach (System.Xml.XPath.XPathNavigator recipeGroupNavigator in recipeGroups)
            {
                var recipeGroupItem = _domainLayer.ProjectService.TargetService.RecipeService.CreateRecipeGroup(
                    familyId, null);
                recipeGroupItem.Name = recipeGroupNavigator.GetStringValueFromProperty("Name");
                recipeGroupItem.Label = recipeGroupNavigator.GetStringValueFromProperty("Label");
                recipeGroupItem.Description = recipeGroupNavigator.GetStringValueFromProperty("Description");

                var recipesNode = recipeGroupNavigator.Select("Property[@ID='Recipes']/Recipes/Recipe");
                // This must run before the ingredients below, because it fills _recipeValues with
                // this group's recipe values, which MigrateIngredients then reads.
                recipeGroupItem.Recipes = MigrateRecipes(recipesNode, familyId, recipeGroupItem.ID);

                var ingredientsNode = recipeGroupNavigator.Select("Property[@ID='Ingredients']/Ingredients/Ingredient");
                MigrateIngredients(ingredientsNode, familyId, recipeGroupItem.ID).ForEach(recipeGroupItem.AddIngredient);
            }
        }

        /// <summary>
        /// Each recipe's ID is taken from the XML, replacing whatever CreateRecipe assigned. Its
        /// RecipeValue children are only recorded in _recipeValues here; they are applied when the
        /// group's ingredients are migrated.
        /// </summary>
        private List<IRecipe> MigrateRecipes(XPathNodeIterator recipesNode, int familyId, int groupId)
        {
            var recipes = new List<IRecipe>();
            foreach (System.Xml.XPath.XPathNavigator recipeNavigator in recipesNode)
            {
                var recipeItem = _domainLayer.ProjectService.TargetService.RecipeService.CreateRecipe(familyId, groupId, null);
                recipeItem.ID = recipeNavigator.GetIntValueFromProperty("ID");
                recipeItem.Name = recipeNavigator.GetStringValueFromProperty("Name");
                recipeItem.Description = recipeNavigator.GetStringValueFromProperty("Description");
                recipeItem.Label = recipeNavigator.GetStringValueFromProperty("Label");
                recipes.Add(recipeItem);

                var recipeValuesNode = recipeNavigator.Select("RecipeValue");
                foreach (var recipeValueNavigator in recipeValuesNode)
                {
                    var ingredientName = ((System.Xml.XPath.XPathNavigator)recipeValueNavigator).GetStringValueFromProperty("IngredientName");
                    var recipeValue = ((System.Xml.XPath.XPathNavigator)recipeValueNavigator).GetStringValueFromProperty("Value");
                    _recipeValues.Add(new Tuple<IRecipe, string, string>(recipeItem, ingredientName, recipeValue));
                }
            }

            return recipes;
        }

        /// <summary>
        /// Looks up the ingredient's property named "Value". If the variable exists, the binding
        /// uses its stored name and Id. Otherwise the binding keeps the XML name with ID 0.
        /// </summary>
        private void SetIngredientValue(IIngredient indgrdient, string variableName)
        {
            var variableProperty =
                indgrdient.Properties.OfType<IProperty>().Where(x => x.Name.Equals("Value")).FirstOrDefault();
            var variable = _domainLayer.ProjectService.TargetService.VariableService.FindByName(variableName);
            if (variable != null)
            {
                CreateVariableBinding(variable.Name, variable.Id, variableProperty);
            }
            else
            {
                CreateVariableBinding(variableName, 0, variableProperty);
            }
        }

        private void SetIntValueOrSetBinding(System.Xml.XPath.XPathNavigator recipeControlNavigator, string property)
        {
            var valueNavigator = recipeControlNavigator.SelectSingleNode("Property[@ID='" + property + "']");
            if (valueNavigator == null)
            {
                return;
            }

            var recipeProperty =
                _domainLayer.ProjectService.TargetService.RecipeService.RecipeControl.Properties.FirstOrDefault(
                    x => x.Name == property);
            if (recipeProperty == null)
            {
                return;
            }

            int intValue;
            // This is a plain substring test on the node's raw inner XML. Any occurrence of
            // "<Binding>" selects the binding path.
            if (valueNavigator.InnerXml.Contains("<Binding>"))
            {
                // The binding is migrated from the control node using the braced name, for example
                // "{RecipeID}". A null result leaves the property unchanged.
                var binding = recipeControlNavigator.MigratePropertyBinding("{" + property + "}");
                if (binding == null)
                {
                    return;
                }

                recipeProperty.Value = binding;
                // Synchronize is called only after the binding has been assigned to the property.
                binding.Synchronize();
            }
            else
            {
                // Non-numeric text leaves the property unchanged; a numeric value is wrapped in an
                // IntValue.
                if (int.TryParse(valueNavigator.Value, out intValue))
                {
                    recipeProperty.Value = new IntValue(intValue);
                }
            }
        }
    }
}
