namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Domain.Core.Common;
    using global::Domain.Core.DataLoggingManagement;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.UserManagement;

    /// <summary>The objects of a store, in memory, as the domain services give them to the editors.</summary>
    internal sealed class InMemoryStore : IUserManagementService, ILoggingService
    {
        public InMemoryStore(params PropertyObject[] items) => Items = items.ToList();

        public List<PropertyObject> Items { get; }

        public Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default) where T : class
        {
            Items.AddRange(models.Cast<PropertyObject>());
            return Task.FromResult(new ChangeInfoCollection(models.Cast<PropertyObject>().Select(o => new ChangeInfo(ChangeType.New, o.Type, o.UniqueId))));
        }

        public Task<ChangeInfoCollection> DeleteRangeAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            Items.RemoveAll(u => ids.Contains(u.UniqueId));
            return Task.FromResult(new ChangeInfoCollection(ids.Select(id => new ChangeInfo(ChangeType.Delete, ObjectType.User, id))));
        }

        public Task<ChangeInfoCollection> UpdateRangeAsync<T>(IList<T> models, UpdateOperationOptions options, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

        public Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default) where T : class
        {
            var changes = new ChangeInfoCollection();
            foreach (var patch in patches)
            {
                var item = Items.Single(o => o.UniqueId == patch.ObjectId);
                patch.ApplyTo((T)(object)item);
                changes.Add(new ChangeInfo(ChangeType.Update, item.Type, item.UniqueId));
            }

            return Task.FromResult(changes);
        }

        public IAsyncEnumerable<T> GetByFilterAsync<T>(Expression<Func<T, bool>> filter = null, GetOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            Yield(Items.OfType<T>().Where(filter?.Compile() ?? (_ => true)).ToList());

        public IAsyncEnumerable<TResult> GetByFilterAsync<T, TResult>(Expression<Func<T, bool>> filter = null, Expression<Func<T, TResult>> selector = null, CancellationToken cancellationToken = default) where T : class =>
            Yield(Items.OfType<T>().Where(filter?.Compile() ?? (_ => true)).Select(selector.Compile()).ToList());

        public Task<int> GetAllCountAsync<T>(CancellationToken cancellationToken = default) where T : class => Task.FromResult(Items.OfType<T>().Count());

        public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, CancellationToken cancellationToken) where T : class => GetCountAsync(filter, null, cancellationToken);

        public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, GetCountOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            Task.FromResult(Items.OfType<T>().Count(filter.Compile()));

        public IAsyncEnumerable<NameIdPair> GetNamesAndIdsAsync<T>(Expression<Func<T, bool>> filter = null, CancellationToken cancellationToken = default) where T : class =>
            Yield(Items.OfType<T>().Where(filter?.Compile() ?? (_ => true)).Cast<PropertyObject>().Select(o => new NameIdPair(o.UniqueId, o.Name)).ToList());

        public IAsyncEnumerable<T> GetByIdsAsync<T>(IEnumerable<Guid> ids, GetOptions options, CancellationToken cancellationToken = default) where T : class =>
            Yield(Items.Where(u => ids.Contains(u.UniqueId)).OfType<T>().ToList());

        public Task<AllDataLogging> GetAllLoggingAsync(CancellationToken cancellationToken = default) => Task.FromResult(Items.OfType<AllDataLogging>().FirstOrDefault());

        private static async IAsyncEnumerable<T> Yield<T>(IEnumerable<T> items, [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            foreach (var item in items)
            {
                cancellationToken.ThrowIfCancellationRequested();
                yield return item;
            }

            await Task.CompletedTask.ConfigureAwait(false);
        }
    }
}
