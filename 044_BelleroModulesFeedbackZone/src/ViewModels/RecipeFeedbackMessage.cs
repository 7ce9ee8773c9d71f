/*
 * Builds the location text for a recipe validation message as a dot-joined chain of family, group,
 * and then either ingredient or recipe. Each level is looked up only when its ID is positive and
 * its parent was found, so the path stops at the first level that is absent.
 */
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region RecipeFeedbackMessage

    public class RecipeFeedbackMessage : FeedbackMessage
    {
        public RecipeFeedbackMessage( ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory ) :
            base( feedbackItem, source, targetService, localizationFactory )
        {
            // Items of another type leave Property and Path as the base constructor set them.
            var item = FeedbackItem as RecipeFeedbackItem;

            if ( item != null )
            {
                Property = item.PropertyName;
                IRecipeFamily family = null;
                IRecipeGroup group = null;
                IIngredient ingredient = null;
                IRecipe recipe = null;

                // Without a recipe service, Path is not assigned at all.
                if ( TargetService.RecipeService != null )
                {
                    // A FamilyID of zero or less skips every lookup, so the path becomes an empty
                    // string.
                    if ( item.FamilyID > 0 )
                    {
                        family = TargetService.RecipeService.FindRecipeFamilyByID( item.FamilyID );

                        if ( family != null && item.GroupID > 0 )
                        {
                            // Group lookup needs both IDs, because a group is found within its
                            // family.
                            group = TargetService.RecipeService.FindRecipeGroupByID( item.GroupID, item.FamilyID );

                            if ( group != null )
                            {
                                // A non-empty ingredient name takes precedence, so at most one of
                                // ingredient and recipe is resolved.
                                if ( item.IngredientName != string.Empty )
                                {
                                    ingredient = TargetService.RecipeService.FindIngredientByName( item.IngredientName, item.FamilyID, item.GroupID );
                                }

                                else
                                if ( item.RecipeID > 0 )
                                {
                                    recipe = TargetService.RecipeService.FindRecipeByID( item.RecipeID, item.FamilyID, item.GroupID );
                                }
                            }
                        }
                    }

                    // With family "Bakery", group "Bread" and recipe "Rye", the path is
                    // "Bakery.Bread.Rye". If only the family is found, it is "Bakery".
                    var path = new StringBuilder();
                    path.Append( family != null ? family.Name : string.Empty );
                    path.Append( group != null ? "." + group.Name : string.Empty );
                    path.Append( ingredient != null ? "." + ingredient.Name : string.Empty );
                    path.Append( recipe != null ? "." + recipe.Name : string.Empty );
                    Path = path.ToString();
                }
            }
        }
    }
}

#endregion
