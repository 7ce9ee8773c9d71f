namespace Bellero.Infrastructure.FeedbackMessages
{
	using System.Text;
	using Bellero.DomainLayer.Interface.Models.Recipe;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents RecipeFeedbackMessage 
	/// </summary>
	public class RecipeFeedbackMessage : FeedbackMessage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="RecipeFeedbackMessage"/> class.
		/// </summary>
		/// <param name="targetService">The target service passed from caller object</param>
		/// <param name="feedbackItem">FeedBackItem Instance parameter</param>
		/// <param name="source">source string parameter</param>
		/// <param name="localizationFactory">ILocalizationFactory</param>
		public RecipeFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, targetService, localizationFactory)
		{
			if (FeedbackItem is RecipeFeedbackItem recipeFeedback)
			{
				Property = recipeFeedback.PropertyName;

				// Each level is resolved only if every level above it was found, so the path stops
				// at the first missing level.
				IRecipeFamily family = null;
				IRecipeGroup group = null;
				IIngredient ingredient = null;
				IRecipe recipe = null;

				// establishing items only if we have data
				if (TargetService.RecipeService != null)
				{
					// Only accessible if we have a family ID
					if (recipeFeedback.FamilyID > 0)
					{
						// Find family, then group, then an ingredient or recipe
						family = TargetService.RecipeService.FindRecipeFamilyByID(recipeFeedback.FamilyID);
						if (family != null)
						{
							// IDs of zero or below mean that level is absent.
							if (recipeFeedback.GroupID > 0)
							{
								group = TargetService.RecipeService.FindRecipeGroupByID(recipeFeedback.GroupID, recipeFeedback.FamilyID);
								if (group != null)
								{
									// A non-empty ingredient name takes priority over RecipeID, so
									// a path never holds both. A null name passes this test and is
									// still looked up.
									if (recipeFeedback.IngredientName != string.Empty)
									{
										// Ingredient and recipe lookups are scoped to both the
										// family and the group IDs.
										ingredient = TargetService.RecipeService.FindIngredientByName(recipeFeedback.IngredientName, recipeFeedback.FamilyID, recipeFeedback.GroupID);
									}
									else if (recipeFeedback.RecipeID > 0)
									{
										recipe = TargetService.RecipeService.FindRecipeByID(recipeFeedback.RecipeID, recipeFeedback.FamilyID, recipeFeedback.GroupID);
									}
								}
							}
						}
					}

					// Append the name
					StringBuilder recipeElement = new StringBuilder();
					// Family "F", group "G" and recipe "R" give "F.G.R". A family alone gives "F",
					// and no family gives an empty path.
					recipeElement.Append(family != null ? family.Name : string.Empty);
					recipeElement.Append(group != null ? ("." + group.Name) : string.Empty);
					recipeElement.Append(ingredient != null ? ("." + ingredient.Name) : string.Empty);
					recipeElement.Append(recipe != null ? ("." + recipe.Name) : string.Empty);

					// When RecipeService is null, Path is never assigned and stays null.
					Path = recipeElement.ToString();
				}
			}
		}
		#endregion Constructor
	}
}
