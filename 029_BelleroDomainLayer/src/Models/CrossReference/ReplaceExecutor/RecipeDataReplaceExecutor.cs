/*
 * Resolves the property that a recipe cross-reference targets by walking the recipe hierarchy:
 * family, then group, then recipe or ingredient. A recipe-control item maps to the single
 * RecipeControl of the recipe service. For a recipe item, FamilyID picks the family, and a
 * positive GroupID descends into GetRecipeProperty, where RecipeID and IngredientName choose
 * between the group, a recipe and an ingredient. Each level confirms identity by comparing names
 * with the reference's Source and TargetName, sets PropertyObject to the matched object, and calls
 * RaiseNonReplaceRecord when a lookup or a name check fails.
 */
using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using System;

namespace Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor
{
    public class RecipeDataReplaceExecutor : BaseReplaceExecutor
    {
        private readonly ITargetService _targetService;

        public RecipeDataReplaceExecutor(ITargetService targetService, IEventPublisher eventPublisher) : base(targetService, eventPublisher)
        {
            _targetService = targetService;
        }

        public override IProperty GetProperty( IReferenceItem referenceItem)
        {
            if (referenceItem?.TargetItem?.ItemType == FeedbackItemType.RecipeControl
                && referenceItem.TargetItem is RecipeControlFeedbackItem recipeControlFeedbackItem)
            {
                // There is no ID or name check here, so any existing RecipeControl is accepted.
                var recipeControl = _targetService.RecipeService?.RecipeControl;
                if (recipeControl != null)
                {
                    PropertyObject = recipeControl;
                    return recipeControl.Properties?.GetProperty(recipeControlFeedbackItem.PropertyName);
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            if (referenceItem?.TargetItem?.ItemType != FeedbackItemType.Recipe
                || !(referenceItem.TargetItem is RecipeFeedbackItem recipeFeedbackItem)) return null;

            // A non-positive FamilyID returns null without calling RaiseNonReplaceRecord, unlike a
            // positive family ID that finds nothing.
            if (recipeFeedbackItem.FamilyID <= 0) return null;
            var familyItem = _targetService.RecipeService.FindRecipeFamilyByID(recipeFeedbackItem.FamilyID);
            if (familyItem == null)
            {
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }
            // A non-positive GroupID means the reference points at the family itself, which is
            // matched against TargetName.
            if (recipeFeedbackItem.GroupID <= 0)
            {
                if (referenceItem.TargetName.Equals(familyItem.Name, StringComparison.Ordinal))
                {
                    PropertyObject = familyItem;
                    return familyItem.Properties?.GetProperty(recipeFeedbackItem.PropertyName);
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }

            return GetRecipeProperty(referenceItem, recipeFeedbackItem, familyItem);
        }

        private IProperty GetRecipeProperty(IReferenceItem referenceItem, RecipeFeedbackItem recipeFeedbackItem, IRecipeFamily familyItem)
        {
            var group = _targetService.RecipeService.FindRecipeGroupByID(recipeFeedbackItem.GroupID, recipeFeedbackItem.FamilyID);
            if (group != null)
            {
                // RecipeID 0 with an empty IngredientName selects the group: Source must be
                // exactly the family name, and TargetName must be the group name. A null
                // IngredientName with RecipeID 0 fails both this test and the next one, so it
                // reaches the ingredient lookup.
                if (recipeFeedbackItem.IngredientName == string.Empty && recipeFeedbackItem.RecipeID == 0)
                {
                    if (referenceItem.SourceItem.Source.Equals(familyItem.Name, StringComparison.Ordinal) && referenceItem.TargetName.Equals(group.Name, StringComparison.Ordinal))
                    {
                        PropertyObject = group;
                        return group.Properties?.GetProperty(recipeFeedbackItem.PropertyName);
                    }
                    RaiseNonReplaceRecord(referenceItem);
                    return null;
                }
                if (string.IsNullOrEmpty(recipeFeedbackItem.IngredientName) && recipeFeedbackItem.RecipeID > 0)
                {
                    var recipeItem = _targetService.RecipeService.FindRecipeByID(recipeFeedbackItem.RecipeID, recipeFeedbackItem.FamilyID, recipeFeedbackItem.GroupID);
                    if (recipeItem != null)
                    {
                        // Source is expected in the form "Family.Group". For "Mix.Batch" the split
                        // gives ["Mix", "Batch"], which must equal the family and group names, and
                        // TargetName must also equal the recipe name.
                        var separatedSources = referenceItem.SourceItem.Source.Split('.');
                        if (separatedSources.Length == 2 
                            && separatedSources[0].Equals(familyItem.Name, StringComparison.Ordinal) 
                            && separatedSources[1].Equals(group.Name, StringComparison.Ordinal)
                            && referenceItem.TargetName.Equals(recipeItem.Name, StringComparison.Ordinal))
                        {
                            PropertyObject = recipeItem;
                            return recipeItem.Properties?.GetProperty(recipeFeedbackItem.PropertyName);
                        }
                        RaiseNonReplaceRecord(referenceItem);
                        return null;
                    }
                    RaiseNonReplaceRecord(referenceItem);
                    return null;


                }
                // Any remaining combination, including a non-empty IngredientName or a negative
                // RecipeID, is treated as an ingredient looked up by name within the family and
                // group.
                var ingredient = _targetService.RecipeService.FindIngredientByName(recipeFeedbackItem.IngredientName, recipeFeedbackItem.FamilyID, recipeFeedbackItem.GroupID);
                if (ingredient != null)
                {
                    var separatedSources = referenceItem.SourceItem.Source.Split('.');
                    // Ingredients check the two-segment Source against the family and group names
                    // but do not compare TargetName.
                    if (separatedSources.Length == 2 && separatedSources[0].Equals(familyItem.Name, StringComparison.Ordinal) && separatedSources[1].Equals(group.Name, StringComparison.Ordinal))
                    {
                        PropertyObject = ingredient;
                        return ingredient.Properties?.GetProperty(recipeFeedbackItem.PropertyName);
                    }
                    RaiseNonReplaceRecord(referenceItem);
                    return null;
                }
                RaiseNonReplaceRecord(referenceItem);
                return null;
            }
            // A group ID that matches no group in the family ends here.
            RaiseNonReplaceRecord(referenceItem);
            return null;
        }
    }
}
