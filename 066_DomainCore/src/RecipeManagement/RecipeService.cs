/*
 * RecipeService keeps a group's recipes, ingredients and orders consistent as they change. Adding
 * a recipe gives it a blank value in every ingredient of its group. Ingredient patches go through
 * IngredientPatch. Reordering swaps or shifts the Order numbers of a group's ingredients. All
 * changes go through the base class's Change or AddRangeAsync, which return a
 * ChangeInfoCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.RecipeManagement
{
    /// <summary>The recipe families, groups, recipes, ingredients and recipe controls of the open project.</summary>
    public partial class RecipeService : StoreService, IRecipeService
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
                // The recipe's id must be fixed before the values below name it, or they would
                // point at no stored recipe.
                recipe.UniqueId = recipe.UniqueId == Guid.Empty ? Guid.NewGuid() : recipe.UniqueId;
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
                // Single throws when the changed objects hold no ingredient with the patch's id,
                // or more than one.
                var ingredient = objects.OfType<Ingredient>().Single(i => i.UniqueId == p.ObjectId);
                IngredientPatch.ApplyTo(p, ingredient);
                return ingredient;
            });

        public Task<ChangeInfoCollection> SwapOrderAsync(Guid ingredient1Id, Guid ingredient2Id, Guid groupId, CancellationToken cancellationToken = default)
        {
            var pair = Select<Ingredient>(i => i.GroupId == groupId && (i.UniqueId == ingredient1Id || i.UniqueId == ingredient2Id));
            // Fewer than two found means an id is not in the group, or both ids are the same one.
            if (pair.Count != 2)
            {
                return Task.FromResult(new ChangeInfoCollection());
            }

            // Both orders are read before either is written: with orders 3 and 7, pair[0] gets 7
            // and pair[1] gets 3.
            var orders = new[] { pair[1].Order, pair[0].Order };
            return Change(new[] { 0, 1 }, ChangeType.Update, (objects, index) =>
            {
                pair[index].Order = orders[index];
                return pair[index];
            }, _ => new[] { nameof(Ingredient.Order) });
        }

        public async Task<ChangeInfoCollection> InsertIngredientsAsync(IList<Ingredient> ingredients, Guid groupId, long startingOrder, AddOperationOptions options, CancellationToken cancellationToken = default)
        {
            var inserted = new HashSet<Guid>(ingredients.Select(i => i.UniqueId));
            // Ingredients in the inserted list are left out so they are not shifted; they get
            // their places below.
            var behind = Select<Ingredient>(i => i.GroupId == groupId && i.Order >= startingOrder && !inserted.Contains(i.UniqueId));
            await Change(behind, ChangeType.Update, (objects, ingredient) =>
            {
                // Inserting 2 ingredients from order 3 moves orders 3 and 4 to 5 and 6, freeing 3
                // and 4.
                ingredient.Order += ingredients.Count;
                return ingredient;
            }, _ => new[] { nameof(Ingredient.Order) }).ConfigureAwait(false);

            var order = startingOrder;
            foreach (var ingredient in ingredients)
            {
                ingredient.GroupId = groupId;
                // The new ingredients are numbered one after another from startingOrder, in list
                // order.
                ingredient.Order = order++;
            }

            return await AddRangeAsync(ingredients, options, cancellationToken).ConfigureAwait(false);
        }
    }
}
