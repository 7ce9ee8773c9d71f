namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.RecipeManagement;

    /// <summary>
    /// The domain service of the recipe and alarm modules over an <see cref="InMemoryStore"/>: an added recipe gets a value
    /// in each ingredient of its group.
    /// </summary>
    internal sealed class ModuleStore : IRecipeService, IAlarmService
    {
        public ModuleStore(params PropertyObject[] items) => Store = new InMemoryStore(items);

        public InMemoryStore Store { get; }

        public List<PropertyObject> Items => Store.Items;

        public Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Ingredient> patch, CancellationToken cancellationToken = default)
        {
            var ingredient = Items.OfType<Ingredient>().Single(i => i.UniqueId == patch.ObjectId);
            IngredientPatch.ApplyTo(patch, ingredient);
            return Task.FromResult(new ChangeInfoCollection(new[] { new ChangeInfo(ChangeType.Update, ObjectType.Ingredient, ingredient.UniqueId) }));
        }

        public Task<AllAlarm> GetAllAlarmAsync(CancellationToken cancellationToken = default) => Task.FromResult(Items.OfType<AllAlarm>().SingleOrDefault());

        public Task<OperationLog> GetOperationLogAsync(CancellationToken cancellationToken = default) => Task.FromResult(Items.OfType<OperationLog>().SingleOrDefault());

        public Task<SystemErrorGroup> GetSystemErrorGroupAsync(CancellationToken cancellationToken = default) => Task.FromResult(Items.OfType<SystemErrorGroup>().SingleOrDefault());

        public Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default) where T : class
        {
            foreach (var recipe in models.OfType<Recipe>())
            {
                foreach (var ingredient in Items.OfType<Ingredient>().Where(i => i.GroupId == recipe.GroupId))
                {
                    ingredient.RecipeData.Add(new RecipeData { RecipeId = recipe.UniqueId, Value = string.Empty });
                }
            }

            return Store.AddRangeAsync(models, options, cancellationToken);
        }

        public Task<ChangeInfoCollection> UpdateRangeAsync<T>(IList<T> models, UpdateOperationOptions options, CancellationToken cancellationToken = default) where T : class =>
            Store.UpdateRangeAsync(models, options, cancellationToken);

        public Task<ChangeInfoCollection> DeleteRangeAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default) =>
            Store.DeleteRangeAsync(ids, cancellationToken);

        public Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default) where T : class =>
            Store.ApplyPatchesAsync(patches, cancellationToken);

        public IAsyncEnumerable<T> GetByFilterAsync<T>(Expression<Func<T, bool>> filter = null, GetOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            Store.GetByFilterAsync(filter, options, cancellationToken);

        public IAsyncEnumerable<TResult> GetByFilterAsync<T, TResult>(Expression<Func<T, bool>> filter = null, Expression<Func<T, TResult>> selector = null, CancellationToken cancellationToken = default) where T : class =>
            Store.GetByFilterAsync(filter, selector, cancellationToken);

        public IAsyncEnumerable<NameIdPair> GetNamesAndIdsAsync<T>(Expression<Func<T, bool>> filter = null, CancellationToken cancellationToken = default) where T : class =>
            Store.GetNamesAndIdsAsync(filter, cancellationToken);

        public Task<int> GetAllCountAsync<T>(CancellationToken cancellationToken = default) where T : class => Store.GetAllCountAsync<T>(cancellationToken);

        public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, CancellationToken cancellationToken) where T : class => Store.GetCountAsync(filter, cancellationToken);

        public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, GetCountOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            Store.GetCountAsync(filter, options, cancellationToken);

        public IAsyncEnumerable<T> GetByIdsAsync<T>(IEnumerable<Guid> ids, GetOptions options, CancellationToken cancellationToken = default) where T : class =>
            Store.GetByIdsAsync<T>(ids, options, cancellationToken);
    }
}
