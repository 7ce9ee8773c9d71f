using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.RecipeManagement
{
    /// <summary>The recipe families, groups, recipes, ingredients and recipe controls of the open project.</summary>
    public class RecipeService : StoreService, IRecipeService
    {
        public RecipeService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>Adds the models; an added recipe gets an empty value in each ingredient of its group.</summary>
        public override Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default)
        {
            foreach (var recipe in models.OfType<Recipe>())
            {
                foreach (var ingredient in Select<Ingredient>(i => i.GroupId == recipe.GroupId))
                {
                    ingredient.RecipeData.Add(new RecipeData { RecipeId = recipe.UniqueId, Value = string.Empty });
                }
            }

            return base.AddRangeAsync(models, options, cancellationToken);
        }

        public Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Ingredient> patch, CancellationToken cancellationToken = default) =>
            Change(new[] { patch }, ChangeType.Update, (objects, p) =>
            {
                var ingredient = objects.OfType<Ingredient>().Single(i => i.UniqueId == p.ObjectId);
                IngredientPatch.ApplyTo(p, ingredient);
                return ingredient;
            });
    }
}
