/*
 * Turns a dotted search expression into binding records for recipe ingredients and the recipe
 * control, and checks stored binding sources against such records. CreateBindingData splits the
 * text on dots and treats its parts as family, group, ingredient and property names. It also tries
 * the whole text as a control name, and returns both kinds of records together with a flag saying
 * whether the property must match. Each record is a string-keyed dictionary tagged with a
 * RecipeBindingType. GetVerifiedBindingSource later uses such a record to look up stored binding
 * sources and keeps only those IsRecipeMatching accepts. Name tests go through
 * IsWildCardPatternMatch, so each part may hold wildcards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic
{
    /// <summary>
    /// Holds only static members and keeps no state; every search reads the current families,
    /// groups, ingredients and control from the ITargetService it is given.
    /// </summary>
    internal class RecipeExpressionExtractionLogic
    {
        /// <summary>
        /// Returns true if recipe is matching
        /// </summary>
        public static bool IsRecipeMatching(IBindingSource bindingSource, IDictionary<string, object> bindingData, bool doPropertyMatch)
        {
            // Only these two binding source types can match; any other type, or null, falls
            // through to false.
            if (bindingSource is RecipeControlBindingSource)
            {
                return MatchRecipeControlBindingSource((RecipeControlBindingSource)bindingSource, bindingData, doPropertyMatch);
            }

            if (bindingSource is RecipeIngredientBindingSource)
            {
                return MatchRecipeIngredientBindingSource((RecipeIngredientBindingSource)bindingSource, bindingData, doPropertyMatch);
            }

            return false;
        }

        /// <summary>
        /// Only the search text and targetService drive the result. Ingredient records come first
        /// in the list, then control records. A text can produce both kinds, for example when a
        /// family and the control share a name.
        /// </summary>
        internal static IList<IDictionary<string, object>> CreateBindingData(IDictionary<string, object> bindingSource, string source,
          ITargetService targetService, RecipeBindingImp recipeBindingImplementer, out bool isPropertyMatchRequired)
        {
            // This start value is replaced at once by SearchAllIngredientData, which always sets
            // its out flag.
            isPropertyMatchRequired = true;
            var createBindingData = new List<IDictionary<string, object>>();

            var bindingAllIngredientData = SearchAllIngredientData(source, targetService, out isPropertyMatchRequired);

            if (bindingAllIngredientData != null)
            {
                createBindingData.AddRange(bindingAllIngredientData);
            }

            bool isControlPmCheckRequired;
            var bindingControlData = SearchControlData(source, targetService, out isControlPmCheckRequired);

            // The control's flag wins only when the control search found something, so a control
            // match decides whether properties are compared for the whole combined result.
            if (bindingControlData != null && bindingControlData.Any())
            {
                isPropertyMatchRequired = isControlPmCheckRequired;
                createBindingData.AddRange(bindingControlData);
            }

            return createBindingData;
        }

        /// <summary>
        /// Returns null when the record carries no RecipeBindingIdentifier or when a store lookup
        /// misses. It returns a list, which may be empty, once candidate sources are found, so
        /// callers must handle both null and empty.
        /// </summary>
        internal static IList<IBindingSource> GetVerifiedBindingSource(IDictionary<string, object> bindingSource, RecipeBindingImp recipeBindingImplementer, bool doPropertyMatch)
        {
            // The stored value is unboxed as RecipeBindingType, so records must hold the enum
            // itself, as the record builders in this class store it, not its name or number.
            if (bindingSource.TryGetValue("RecipeBindingIdentifier", out var type))
            {
                if ((RecipeBindingType)type == RecipeBindingType.RecipeControl)
                {
                    // Copies the store's dictionary under VariablePairCollectionComparer so the
                    // lookup below uses that comparer's idea of key equality rather than the
                    // store's own.
                    var recipeControl = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(recipeBindingImplementer.RecipeBindingStore.RecipeControlDictionary, new VariablePairCollectionComparer());
                    // Control sources are all filed under the single key with Id 1, not per
                    // control.
                    var controlCollection = new BindingSourceKeyValuePair() { Id = 1 };
                    recipeControl.TryGetValue(controlCollection, out var controlCollections);
                    if (controlCollections != null)
                    {
                        // Make sure the RecipeControlBindingSource is matching what we are looking for
                        var result = new List<IBindingSource>();
                        foreach (var control in controlCollections)
                        {
                            if (IsRecipeMatching(control, bindingSource, doPropertyMatch))
                            {
                                result.Add(control);
                            }
                        }

                        return result;
                    }
                }

                if ((RecipeBindingType)type == RecipeBindingType.Ingredient)
                {
                    if (bindingSource.TryGetValue("FamilyId", out var objectFamilyId))
                    {
                        // A FamilyId that does not parse as an integer leaves familyId at 0, and
                        // the lookup then runs for family 0.
                        int.TryParse(objectFamilyId.ToString(), out var familyId);

                        var allRecipes = new Dictionary<BindingSourceKeyValuePair, RecipeGroupBindingStore>(recipeBindingImplementer.RecipeBindingStore.FamilyDictionary, new VariablePairCollectionComparer());
                        var strFamily = new BindingSourceKeyValuePair() { Id = familyId };

                        if (allRecipes.TryGetValue(strFamily, out var groupNames))
                        {
                            if (groupNames == null)
                            {
                                return null;
                            }

                            if (bindingSource.TryGetValue("GroupId", out var objectGroupId))
                            {
                                // Unlike FamilyId, GroupId is unboxed directly, so it must be
                                // stored as an int. The ingredient record builders take it from
                                // ingredient.GroupID.
                                var groupName = new BindingSourceKeyValuePair() { Id = (int)objectGroupId };
                                var ingredientNames = groupNames._groupDictionary;

                                if (ingredientNames.TryGetValue(groupName, out var groupIngredients)
                                  && bindingSource.TryGetValue("IngredientName", out var objectIngredientName))
                                {
                                    // Ingredient sources are keyed by name inside the group. The
                                    // match check below then also compares family, group and, when
                                    // asked, property.
                                    groupIngredients.TryGetValue((string)objectIngredientName, out var rbs);

                                    if (rbs != null)
                                    {
                                        // Helps us make sure that the RecipeIngredientBindingSource is matching
                                        // what we are looking for. Case sensitive or Invariant culture issues.
                                        var listOfBindingSource = new List<IBindingSource>();
                                        foreach (var ibs in rbs)
                                        {
                                            if (IsRecipeMatching(ibs, bindingSource, doPropertyMatch))
                                            {
                                                listOfBindingSource.Add(ibs);
                                            }
                                        }

                                        return listOfBindingSource;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        #region Private Methods

        /// <summary>
        /// The target has a single recipe control, so this yields at most one record. The key
        /// matches either through the wildcard regex, when it holds a wildcard character, or by
        /// exact, case-sensitive equality.
        /// </summary>
        private static IList<IDictionary<string, object>> ContainsSearchForControl(string key, ITargetService targetService, string property)
        {
            var createBindingData = new List<IDictionary<string, object>>();

            var control = targetService.RecipeService.RecipeControl;
            if ((SearchHelper.HasWildChar(key) && IsWildCardPatternMatch(control.Name, key)) || key.Equals(control.Name))
            {
                // A wildcard key combined with a property is rejected, so a pattern can only pick
                // control names and never one property across them.
                if (SearchHelper.HasWildChar(key) && property != null && property.Any())
                {
                    return createBindingData;
                }

                var metaData = new Dictionary<string, object>
                {
                    {"Property", property},
                    {"RecipeBindingIdentifier", RecipeBindingType.RecipeControl},
                    {"ControlId", control.ID},
                    {"Name", control.Name},
                };

                createBindingData.Add(metaData);
            }

            return createBindingData;
        }

        /// <summary>
        /// keyCount is the number of dotted parts. With fewer than 2 every group passes, and with
        /// fewer than 3 every ingredient passes. The one caller shown passes four or more, so all
        /// three name filters apply there.
        /// </summary>
        private static IList<IDictionary<string, object>> ContainsSearchForIngredient(string familyName, string groupName, string key,
          ITargetService targetService, IList<string> properties, int keyCount)
        {
            var createBindingData = new List<IDictionary<string, object>>();

            var matchedFamilies = targetService.RecipeService.RecipeFamilies;
            foreach (var recipeFamily in matchedFamilies)
            {
                if ((SearchHelper.HasWildChar(familyName) && IsWildCardPatternMatch(recipeFamily.Name, familyName))
                  || recipeFamily.Name.Equals(familyName))
                {
                    foreach (var group in recipeFamily.Groups)
                    {
                        if (keyCount < 2
                          || (SearchHelper.HasWildChar(groupName) && IsWildCardPatternMatch(group.Name, groupName))
                          || group.Name.Equals(groupName))
                        {
                            foreach (var ingredient in group.Ingredients)
                            {
                                if (keyCount < 3
                                  || (SearchHelper.HasWildChar(key) && IsWildCardPatternMatch(ingredient.Name, key))
                                  || ingredient.Name.Equals(key))
                                {
                                    // Only the first property is recorded, so in "F.G.I.A.B" the B
                                    // is dropped.
                                    var metaData = new Dictionary<string, object>
                                    {
                                        {"Property", properties.FirstOrDefault()},
                                        {"RecipeBindingIdentifier", RecipeBindingType.Ingredient},
                                        {"IngredientName", ingredient.Name},
                                        {"FamilyId", ingredient.FamilyID},
                                        {"FamilyName", recipeFamily.Name},
                                        {"GroupId", ingredient.GroupID},
                                        {"GroupName", group.Name}
                                    };

                                    createBindingData.Add(metaData);
                                }
                            }
                        }
                    }
                }
            }

            return createBindingData;
        }

        /// <summary>
        /// Regex.IsMatch succeeds on a match anywhere in the input unless the pattern itself is
        /// anchored, so the result depends on what SearchHelper produced from the user's text.
        /// </summary>
        private static bool IsWildCardPatternMatch(string input, string pattern)
        {
            // surround special characters with backslash
            pattern = SearchHelper.SpecialCharacters(pattern);
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// Only name and, if doPropertyMatch is set, property are compared. A source whose
        /// SourceValue lacks a key is compared through SafeCompare with whatever TryGetValue left
        /// in the variable.
        /// </summary>
        private static bool MatchRecipeControlBindingSource(RecipeControlBindingSource recipeControlBindingSource, IDictionary<string, object> bindingData, bool doPropertyMatch)
        {
            if (recipeControlBindingSource?.SourceValue == null) return false;

            recipeControlBindingSource.SourceValue.TryGetValue("Name", out var sourceName);
            recipeControlBindingSource.SourceValue.TryGetValue("Property", out var sourceProperty);
            bindingData.TryGetValue("Name", out var targetName);
            bindingData.TryGetValue("Property", out var targetProperty);

            return
              SearchHelper.SafeCompare<string>(sourceName, targetName)
              && (!doPropertyMatch || SearchHelper.SafeCompare<string>(sourceProperty, targetProperty));
        }

        /// <summary>
        /// Every identifying field of an ingredient record must agree: name, family id and name,
        /// group id and name. This is the check the lookup comment in GetVerifiedBindingSource
        /// relies on to weed out near misses.
        /// </summary>
        private static bool MatchRecipeIngredientBindingSource(RecipeIngredientBindingSource allRecipesBindingSource, IDictionary<string, object> bindingData, bool doPropertyMatch)
        {
            if (allRecipesBindingSource?.SourceValue == null) return false;

            allRecipesBindingSource.SourceValue.TryGetValue("IngredientName", out var sourceName);
            allRecipesBindingSource.SourceValue.TryGetValue("FamilyId", out var sourceFamilyId);
            allRecipesBindingSource.SourceValue.TryGetValue("FamilyName", out var sourceFamilyName);
            allRecipesBindingSource.SourceValue.TryGetValue("GroupId", out var sourceGroupId);
            allRecipesBindingSource.SourceValue.TryGetValue("GroupName", out var sourceGroupName);
            allRecipesBindingSource.SourceValue.TryGetValue("Property", out var sourceProperty);
            bindingData.TryGetValue("IngredientName", out var targetName);
            bindingData.TryGetValue("FamilyId", out var targetFamilyId);
            bindingData.TryGetValue("FamilyName", out var targetFamilyName);
            bindingData.TryGetValue("GroupId", out var targetGroupId);
            bindingData.TryGetValue("GroupName", out var targetGroupName);
            bindingData.TryGetValue("Property", out var targetProperty);

            return
              SearchHelper.SafeCompare<string>(sourceName, targetName)
              && SearchHelper.SafeCompare<int>(sourceFamilyId, targetFamilyId)
              && SearchHelper.SafeCompare<string>(sourceFamilyName, targetFamilyName)
              && SearchHelper.SafeCompare<int>(sourceGroupId, targetGroupId)
              && SearchHelper.SafeCompare<string>(sourceGroupName, targetGroupName)
              && (!doPropertyMatch || SearchHelper.SafeCompare<string>(sourceProperty, targetProperty));
        }

        /// <summary>
        /// The number of dotted parts chooses the search. For example, "Dough.Base" has two parts
        /// and goes to SearchDataWithDoubleItem. The out flag stays false for one part and is set
        /// by the helper for two or three parts.
        /// </summary>
        private static IList<IDictionary<string, object>> SearchAllIngredientData(string searchText, ITargetService targetService, out bool isPropertyMatchRequired)
        {
            var bindingDatas = new List<IDictionary<string, object>>();
            var expressionParts = searchText.Split(new [] { '.' });
            isPropertyMatchRequired = false;
            // String.Split always returns at least one element, so the default branch is reached
            // only with four or more parts.
            switch (expressionParts.Length)
            {
                //family only
                case 1:
                {
                    // A single name is tried as a family, then as a group, then as an ingredient.
                    var result = SearchDataWithSingleItem(targetService, SearchHelper.ReplaceWildcardWithValidPattern(expressionParts[0]));

                    bindingDatas.AddRange(result);
                    break;
                }
                //family.group
                case 2:
                {
                    var result = SearchDataWithDoubleItem(targetService, SearchHelper.ReplaceWildcardWithValidPattern(expressionParts[0]), SearchHelper.ReplaceWildcardWithValidPattern(expressionParts[1]), out isPropertyMatchRequired);
                    bindingDatas.AddRange(result);
                    break;
                }
                //family.group.ingredient
                case 3:
                {
                    var result = SearchDataWithThreeItem(targetService, SearchHelper.ReplaceWildcardWithValidPattern(expressionParts[0]), SearchHelper.ReplaceWildcardWithValidPattern(expressionParts[1]),
                      SearchHelper.ReplaceWildcardWithValidPattern(expressionParts[2]), out isPropertyMatchRequired);
                    bindingDatas.AddRange(result);
                    break;
                }
                //family.group.ingredient.property
                default:
                {
                    // Four or more parts are searched only when the whole text has no wildcard,
                    // and then with the raw parts. For "Dough.Base.Flour.Amount" the family is
                    // Dough, the group Base, the ingredient Flour and the properties ["Amount"].
                    // The flag becomes true.
                    if (expressionParts.Length > 3 && !SearchHelper.HasWildChar(searchText))
                    {
                        var properties = expressionParts.Skip(3).ToList();
                        var bindingData = ContainsSearchForIngredient(expressionParts[0], expressionParts[1], expressionParts[2], targetService,
                          properties, expressionParts.Length);
                        isPropertyMatchRequired = properties.Any();
                        bindingDatas.AddRange(bindingData);
                    }
                    else
                    {
                        // A wildcard text with four or more parts yields no ingredient records,
                        // and the flag stays false.
                        return bindingDatas;
                    }

                    break;
                }
            }

            return bindingDatas;
        }

        /// <summary>
        /// The whole expression, not a dotted part, is split by SearchHelper into a control key and
        /// properties. The flag is true whenever at least one property follows the key.
        /// </summary>
        private static IList<IDictionary<string, object>> SearchControlData(string searchText, ITargetService targetService, out bool isPropertyMatchRequired)
        {
            var key = SearchHelper.GetKeyAndPropertiesFromExpression(searchText, out var properties);
            isPropertyMatchRequired = properties.Any();

            return ContainsSearchForControl(SearchHelper.ReplaceWildcardWithValidPattern(key), targetService, properties.FirstOrDefault());
        }

        /// <summary>
        /// item1 is first read as a family and item2 as a group. If no family matches, each family
        /// is handled on its own: item1 as a group and item2 as an ingredient, or failing that,
        /// item1 as an ingredient and item2 as its property.
        /// </summary>
        private static IList<IDictionary<string, object>> SearchDataWithDoubleItem(ITargetService targetService, string item1, string item2, out bool isPropertyMatchRequired)
        {
            var matchedRecords = new List<IDictionary<string, object>>();
            var matchedFamilies = targetService.RecipeService.RecipeFamilies?.ToList();
            isPropertyMatchRequired = false;

            if (matchedFamilies == null || matchedFamilies.Count == 0)
            {
                return matchedRecords;
            }

            var familyMatchedResults = matchedFamilies.Where(x => IsWildCardPatternMatch(x.Name, item1)).ToList();
            if (familyMatchedResults.Count > 0)
            {
                // Family.group form: every ingredient of each matching group in each matching
                // family is returned.
                SearchForMatchingGroups(item2, familyMatchedResults, matchedRecords);
            }
            else
            {
                foreach (var family in matchedFamilies)
                {
                    var groupMatchedResults = family.Groups.Where(x => IsWildCardPatternMatch(x.Name, item1)).ToList();
                    if (groupMatchedResults.Count > 0)
                    {
                        foreach (var group in groupMatchedResults)
                        {
                            // Group.ingredient form: the property is empty, so wildcards in item2
                            // are allowed here.
                            SearchForMatchedIngredients(item2, group, family, matchedRecords, string.Empty);
                        }
                    }
                    else
                    {
                        foreach (var group in family.Groups)
                        {
                            // Ingredient.property form: item2 becomes the Property value.
                            // SearchForMatchedIngredients returns nothing when item1 has a
                            // wildcard, because a property may not follow a pattern.
                            SearchForMatchedIngredients(item1, group, family, matchedRecords, item2);
                            // The flag reflects the whole list, so records from an earlier family
                            // keep it true while later groups are scanned.
                            isPropertyMatchRequired = matchedRecords.Any();
                        }
                    }
                }
            }

            return matchedRecords;
        }

        /// <summary>
        /// The three readings are tried in turn and the first that yields records wins. Every
        /// ingredient record gets an empty Property, since a single part never names a property.
        /// </summary>
        private static IList<IDictionary<string, object>> SearchDataWithSingleItem(ITargetService targetService, string searchText)
        {
            var matchedRecords = new List<IDictionary<string, object>>();

            var matchedFamilies = targetService.RecipeService.RecipeFamilies?.ToList();
            // With no families there is nothing to search, so an empty list is returned before any
            // pattern is tried.
            if (matchedFamilies == null || matchedFamilies.Count == 0) return matchedRecords;

            var familyMatchedResults = matchedFamilies.Where(x => IsWildCardPatternMatch(x.Name, searchText)).ToList();
            if (familyMatchedResults.Count > 0)
            {
                foreach (var family in familyMatchedResults)
                {
                    foreach (var group in family.Groups)
                    {
                        foreach (var ingredient in group.Ingredients)
                        {
                            var metaData = new Dictionary<string, object>
                            {
                                {"Property", string.Empty},
                                {"RecipeBindingIdentifier", RecipeBindingType.Ingredient},
                                {"IngredientName", ingredient.Name},
                                {"FamilyId", ingredient.FamilyID},
                                {"FamilyName", family.Name},
                                {"GroupId", ingredient.GroupID},
                                {"GroupName", group.Name}
                            };

                            matchedRecords.Add(metaData);
                        }
                    }
                }

                return matchedRecords;
            }

            // The group reading runs over all families because no family matched. The ingredient
            // reading follows only if no group produced a record.
            SearchForMatchingGroups(searchText, matchedFamilies, matchedRecords);
            if (matchedRecords.Count == 0)
            {
                foreach (var family in matchedFamilies)
                {
                    foreach (var group in family.Groups)
                    {
                        SearchForMatchedIngredients(searchText, group, family, matchedRecords, string.Empty);
                    }
                }
            }

            return matchedRecords;
        }

        /// <summary>
        /// Reads the parts as family, group and ingredient. If at least one family matches, no
        /// fallback is tried, even when no group or ingredient under it matches.
        /// </summary>
        private static IList<IDictionary<string, object>> SearchDataWithThreeItem(ITargetService targetService, string item1, string item2, string item3, out bool isPropertyMatchRequired)
        {
            var matchedRecords = new List<IDictionary<string, object>>();
            var matchedFamilies = targetService.RecipeService.RecipeFamilies.ToList().Where(x => IsWildCardPatternMatch(x.Name, item1)).ToList();
            isPropertyMatchRequired = false;

            if (matchedFamilies.Count != 0)
            {
                foreach (var family in matchedFamilies)
                {
                    var groupMatchedResults = family.Groups.Where(x => IsWildCardPatternMatch(x.Name, item2)).ToList();
                    foreach (var group in groupMatchedResults)
                    {
                        SearchForMatchedIngredients(item3, group, family, matchedRecords, string.Empty);
                    }
                }
            }
            else if (!SearchHelper.HasWildChar(item1))
            {
                var result = SearchDataWithDoubleItem(targetService, item1, item2, out isPropertyMatchRequired);
                matchedRecords.AddRange(result);
            }

            return matchedRecords;
        }

        /// <summary>
        /// Adds one record per ingredient in the group whose name matches item, tagged with the
        /// given family and group and carrying property as its Property value.
        /// </summary>
        private static void SearchForMatchedIngredients(string item, IRecipeGroup group, IRecipeFamily family, List<IDictionary<string, object>> matchedRecords, string property)
        {
            // A pattern may not be paired with a property, so nothing is added in that case. With
            // an empty property, wildcards are allowed.
            if (SearchHelper.HasWildChar(item) && !string.IsNullOrEmpty(property))
            {
                return;
            }

            var ingredientMatchedResults = group.Ingredients.Where(x => IsWildCardPatternMatch(x.Name, item)).ToList();
            foreach (var ingredient in ingredientMatchedResults)
            {
                var metaData = new Dictionary<string, object>
                {
                    {"Property", property},
                    {"RecipeBindingIdentifier", RecipeBindingType.Ingredient},
                    {"IngredientName", ingredient.Name},
                    {"FamilyId", ingredient.FamilyID},
                    {"FamilyName", family.Name},
                    {"GroupId", ingredient.GroupID},
                    {"GroupName", group.Name}
                };

                matchedRecords.Add(metaData);
            }
        }

        /// <summary>
        /// Adds every ingredient of each group whose name matches item, across the given families.
        /// It does not filter by ingredient name.
        /// </summary>
        private static void SearchForMatchingGroups(string item, List<IRecipeFamily> matchedFamilies, List<IDictionary<string, object>> matchedRecords)
        {
            foreach (var family in matchedFamilies)
            {
                var groupMatchedResults = family.Groups.Where(x => IsWildCardPatternMatch(x.Name, item)).ToList();
                foreach (var group in groupMatchedResults)
                {
                    foreach (var ingredient in group.Ingredients)
                    {
                        var metaData = new Dictionary<string, object>
                        {
                            {"Property", new List<string>()},
                            {"RecipeBindingIdentifier", RecipeBindingType.Ingredient},
                            {"IngredientName", ingredient.Name},
                            {"FamilyId", ingredient.FamilyID},
                            {"FamilyName", family.Name},
                            {"GroupId", ingredient.GroupID},
                            {"GroupName", group.Name}
                        };

                        matchedRecords.Add(metaData);
                    }
                }
            }
        }

        #endregion
    }
}
