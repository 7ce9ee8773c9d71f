/*
 * Produces the body of the "Recipes" Lua table for one screen as a list of info dictionaries.
 * Generate merges several sources in a fixed order: recipe entries the bindings generator gathered
 * for this screen id, then its panel recipe entries, then a default recipe-control entry, then
 * entries built from recipe-control and recipe variable tokens in the screen's root actions. The
 * default entry is added only when the compound script calls a Recipe method and no entry with the
 * value "RecipeControl" exists yet. Most merges go through RecipeInfoComparer, so entries are
 * matched by Name and the first one seen wins. The bindings generator's entries for the screen are
 * removed once taken, so they are consumed by a single Generate call.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    #region Namespace: System

    using System;

    #endregion

    #region Namespace: System.Collections.Generic

    using System.Collections.Generic;

    #endregion

    #region Namespace: System.Linq

    using System.Linq;

    #endregion

    #region Namespace: Bellero.DomainLayer.Interface

    using Bellero.DomainLayer.Interface;

    #endregion

    #region Namespace: Bellero.DomainLayer.Interface.Models.ScreenDesign

    using Bellero.DomainLayer.Interface.Models.ScreenDesign;

    #endregion

    #region Namespace: Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression

    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;

    #endregion

    #region Namespace: Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA

    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

    #endregion

    #region Namespace: Bellero.DomainLayer.Interface.Services

    using Bellero.DomainLayer.Interface.Services;

    #endregion

    #region Namespace: Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions

    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;

    #endregion

    #region Namespace: Bellero.DomainLayer.Helpers.ScreenDesign

    using Bellero.DomainLayer.Helpers.ScreenDesign;

    #endregion

    #region Namespace: Bellero.SharedInterfaces.Interfaces

    using Bellero.SharedInterfaces.Interfaces;

    #endregion

    internal class RecipesGenerator : AbstractLuaTableGenerator
    {
        #region Fields

        private IBindingsGenerator _bindingGenerator;
        private ITargetService _targetService;

        #endregion

        #region Constructors

        public RecipesGenerator(IBindingsGenerator bindingsGenerator)
        {
            _bindingGenerator = bindingsGenerator;
            // The target service comes from the service locator at construction and is used both
            // for the compound script and for resolving recipe target names.
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        #endregion

        #region Properties

        protected override string GeneratorType => "Recipes";

        #endregion

        #region Functions

        public override string Generate(object source, int indent)
        {
            var screen = source as IScreenModel;
            if (screen == null)
            {
                throw new ArgumentException(nameof(source));
            }

            // Starting from an empty list gives the Union chain a source even when the bindings
            // generator adds nothing.
            IEnumerable<IDictionary<string, object>> infos = new List<IDictionary<string, object>>();
            var comparer = new RecipeInfoComparer();

            // With no bindings generator, only the script-derived and token-derived entries are
            // produced.
            if (_bindingGenerator != null)
            {
                if (_bindingGenerator.RecipeList.ContainsKey(screen.Id))
                {
                    // Union is lazy, but it captures the list object itself, so removing the
                    // dictionary key on the next line does not empty infos.
                    infos = infos.Union(_bindingGenerator.RecipeList[screen.Id], comparer);
                    _bindingGenerator.RecipeList.Remove(screen.Id);
                }

                if (_bindingGenerator.PanelRecipeList != null && _bindingGenerator.PanelRecipeList.ContainsKey(screen.Id))
                {
                    // The panel list is merged without the name comparer, so its entries are
                    // matched by default dictionary equality rather than by Name.
                    infos = infos.Union(_bindingGenerator.PanelRecipeList[screen.Id]);
                    _bindingGenerator.PanelRecipeList.Remove(screen.Id);
                }
            }

            var compoundOperation = CompoundScriptConverter.ToCompoundScript(_targetService, screen);

            if (CheckType(compoundOperation))
            {
                // The test looks at every value of each entry, not only Type, so any entry holding
                // the string "RecipeControl" under any key suppresses the default control.
                if (!infos.Any(x => x.Values.Contains("RecipeControl")))   
                {
                    infos = infos.Union(GetRecipeControlData(), comparer);
                }
            }

            // The actions are materialized once so both token generators walk the same array.
            var validActions = ValidActions(screen.RootOperations).ToArray();
            infos = infos.Union(GenerateRecipeControlValues(validActions), comparer);
            infos = infos.Union(GenerateRecipeValues(validActions), comparer);

            return CreateTable(infos, indent, false);
        }

        /// <summary>
        /// Only invocation nodes are considered as possible recipe method calls.
        /// </summary>
        private static bool CheckNodeType(ScriptNode node)
        {
            return node is InvocationExpressionNode;
        }

        /// <summary>
        /// The first child of an invocation is its callee; its text must match one of nine Recipe
        /// methods exactly, and a node with no children or a null first child yields false.
        /// </summary>
        private static bool CheckRecipeExpression(ScriptNode node)
        {
            if (node.Children.Count >= 1)
            {
                var nodeValue = node.Children[0]?.ToString();
                switch (nodeValue)
                {
                    case "Recipe.Send":
                    case "Recipe.Load":
                    case "Recipe.Save":
                    case "Recipe.Create":
                    case "Recipe.Delete":
                    case "Recipe.Compare":
                    case "Recipe.Snapshot":
                    case "Recipe.Import":
                    case "Recipe.Export":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks every TokenNode in the tree including the root, flattens each token's script node,
        /// and reports whether any invocation in them calls a Recipe method; a null tree makes the
        /// whole chain null, which becomes false.
        /// </summary>
        private static bool CheckType(TokenNode tokenNode)
        {
            var result = tokenNode?.DescendantsAndSelf(x => x.Children.OfType<TokenNode>())
                ?.SelectMany(t => t.Token?.ScriptNode?.Flatten() ?? new List<ScriptNode>())
                ?.Where(sn => sn != null && CheckNodeType(sn))
                .Any(sn => CheckRecipeExpression(sn));

            return result ?? false;
        }
        
        /// <summary>
        /// For each action, every RecipeControlVariable token anywhere in its subtree becomes an
        /// entry with its selected object name, control id and the fixed type RecipeControl; a null
        /// action sequence yields an empty list.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GenerateRecipeControlValues(IEnumerable<TokenNode> tokens)
        {
            if (tokens != null)
            {
                var validTokens = new List<TokenTypes>()
                {
                    TokenTypes.RecipeControlVariable
                };

                // The name comparer keeps only the first control entry per Name across all
                // actions.
                var recipeControls = new HashSet<IDictionary<string, object>>(new RecipeInfoComparer());

                foreach (var action in tokens)
                {
                    var tokensInTree =
                        from t in action.DescendantsAndSelf(x => x.Children.OfType<TokenNode>())
                        where t.Token != null && validTokens.Contains(t.Token.Type)
                        select t.Token;

                    if (tokensInTree.Count() > 0)
                    {
                        foreach (var tsp in tokensInTree)
                        {
                            var saveDict = tsp.GetSaveDictionary();

                            TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", saveDict, out string name);
                            TOAHelper.GetIntPropertiesFromDictionary("ControlId", saveDict, out int id);
                            var recipeControlInfo = new Dictionary<string, object>
                            {
                                { "Name", name },
                                { "Type", "RecipeControl" },
                                { "ControlId", id },
                            };
                            recipeControls.Add(recipeControlInfo);                        
                        }
                    }
                }

                return recipeControls;
            }

            return new List<Dictionary<string, object>>();
        }

        /// <summary>
        /// Builds one entry per RecipeVariable token found in the actions' subtrees, typed by how
        /// many dot-separated parts its recipe target name has; a null action sequence yields an
        /// empty list.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GenerateRecipeValues(IEnumerable<TokenNode> tokens)
        {
            if (tokens != null)
            {
                var validTokens = new List<TokenTypes>()
                {
                    TokenTypes.RecipeVariable
                };

                var recipes = new HashSet<IDictionary<string, object>>(new RecipeInfoComparer());

                foreach (var action in tokens)
                {
                    var tokensInTree =
                        from t in action.DescendantsAndSelf(x => x.Children.OfType<TokenNode>())
                        where t.Token != null && validTokens.Contains(t.Token.Type)
                        select t.Token;

                    if (tokensInTree.Any())
                    {
                        foreach (var tsp in tokensInTree)
                        {
                            var saveDict = tsp.GetSaveDictionary();

                            TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", saveDict, out string name);

                            // Ingredient is the type kept when the name has no recipe target at
                            // all.
                            var type = "Ingredient";
                            string family = null;
                            string group = null;
                            string ingredient = null;
                            var recipeTarget = ObjectTypeHelper.GetRecipeTargetName(name, _targetService);

                            if (!string.IsNullOrEmpty(recipeTarget))
                            {
                                var splittedTarget = recipeTarget.Split('.');
                                // Split on a non-empty string always returns at least one part, so
                                // a family is always set here.
                                if (splittedTarget.Length > 0)
                                {
                                    family = splittedTarget[0];
                                    type = "RecipeFamily";
                                }
                                if (splittedTarget.Length > 1)
                                {
                                    group = splittedTarget[1];
                                    type = "RecipeGroup";
                                }
                                if (splittedTarget.Length > 2)
                                {
                                    ingredient = splittedTarget[2];
                                    type = "Ingredient";
                                }
                            }

                            var recipeInfo = new Dictionary<string, object>
                            {
                                { "Name", name },
                                { "Type", type },
                            };
                            // Family, Group and Ingredient keys are present only for the parts the
                            // target name actually had.
                            if (family != null)
                            {
                                recipeInfo.Add("Family", family);
                            }
                            if (group != null)
                            {
                                recipeInfo.Add("Group", group);
                            }
                            if (ingredient != null)
                            {
                                recipeInfo.Add("Ingredient", ingredient);
                            }
                            // A later token with the same Name as an earlier one is dropped by the
                            // set.
                            recipes.Add(recipeInfo);
                        }
                    }
                }

                return recipes;
            }

            return new List<Dictionary<string, object>>();
        }

        /// <summary>
        /// Builds the single default control entry from the recipe service's control; Name is null
        /// if any link in that chain is missing, and ControlId then falls back to 1.
        /// </summary>
        private IEnumerable<IDictionary<string, object>> GetRecipeControlData()
        {
            var recipeInfo = new Dictionary<string, object>
            {
                { "Name", _targetService?.RecipeService?.RecipeControl?.Name },
                { "Type", "RecipeControl" },
                { "ControlId", _targetService?.RecipeService?.RecipeControl?.ID ?? 1 }
            };
            return new List<IDictionary<string, object>>() { recipeInfo };
        }

        /// <summary>
        /// Treats two info dictionaries as equal when their Name values compare equal ordinally, so
        /// two entries without a name also count as equal, and GetHashCode returns 0 for them to
        /// stay consistent with Equals.
        /// </summary>
        public class RecipeInfoComparer : IEqualityComparer<IDictionary<string, object>>
        {
            public bool Equals(IDictionary<string, object> x, IDictionary<string, object> y)
            {
                TOAHelper.GetStringPropertiesFromDictionary("Name", x, out string nameA);
                TOAHelper.GetStringPropertiesFromDictionary("Name", y, out string nameB);   
                
                if (string.CompareOrdinal(nameA, nameB) != 0)
                {
                    return false;
                }

                return true;
            }

            public int GetHashCode(IDictionary<string, object> obj)
            {
                TOAHelper.GetStringPropertiesFromDictionary("Name", obj, out string name);
                return name?.GetHashCode() ?? 0;
            }
        }

        #endregion
    }
}
