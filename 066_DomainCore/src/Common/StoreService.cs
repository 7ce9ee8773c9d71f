/*
 * Every read goes through Select, which copies the matching objects of the store's object list
 * into a new list while holding a lock on that list. Every write goes through Change, which runs
 * one delegate per item under the same lock and records a ChangeInfo for each object the delegate
 * returns. Once the lock is released, a batch that changed anything marks the store changed and is
 * published as one ObjectModifiedEventArgs. Subclasses narrow reads with IsInScope and tag
 * published changes with ScreenUniqueId. Every Task is returned already completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.PropertySystem;

namespace Domain.Core.Common
{
    /// <summary>
    /// The members every domain service of the open project shares: the objects of the project by kind, added, updated,
    /// patched and deleted in the <see cref="ProjectStore"/>; each change is published as <see cref="ObjectModifiedEventArgs"/>.
    /// </summary>
    public class StoreService : IServiceBase
    {
        private readonly ProjectStore _store;
        private readonly IDomainServiceProvider _domainServiceProvider;

        public StoreService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));
        }

        /// <summary>Adds the models; an object keeps its id only for a restore from a backup, or while no other object holds it.</summary>
        public virtual Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default) where T : class =>
            Change(models.Cast<PropertyObject>(), ChangeType.New, (objects, model) =>
            {
                // A new id is drawn when the model has none or, unless the option is
                // BackupAndKeepIds, when the store already holds its id; null options count as not
                // BackupAndKeepIds. Example: two models both with id X and no option: the first
                // keeps X, and the second, checked after the first was added, gets a new id.
                if (model.UniqueId == Guid.Empty || (options?.Option != AddOperationOption.BackupAndKeepIds && objects.Exists(o => o.UniqueId == model.UniqueId)))
                {
                    model.UniqueId = Guid.NewGuid();
                }

                // The store holds the caller's own instance, appended at the end; a newly drawn id
                // is written on that instance.
                objects.Add(model);
                return model;
            });

        /// <summary>Puts each model in the place of the object with its id.</summary>
        public Task<ChangeInfoCollection> UpdateRangeAsync<T>(IList<T> models, UpdateOperationOptions options, CancellationToken cancellationToken = default) where T : class =>
            Change(models.Cast<PropertyObject>(), ChangeType.Update, (objects, model) =>
            {
                var index = objects.FindIndex(o => o.UniqueId == model.UniqueId);
                // An id the store lacks yields null, which Change skips: there is no ChangeInfo,
                // and no event if nothing else in the batch changed.
                if (index < 0)
                {
                    return null;
                }

                objects[index] = model;
                return model;
            });

        public Task<ChangeInfoCollection> DeleteRangeAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default) =>
            Change(ids, ChangeType.Delete, (objects, id) =>
            {
                // An unknown or repeated id finds nothing; removing null then does nothing, and
                // the null result is skipped, so each object is reported once.
                var deleted = objects.Find(o => o.UniqueId == id);
                objects.Remove(deleted);
                return deleted;
            });

        public virtual Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default) where T : class =>
            Change(patches, ChangeType.Update, (objects, patch) =>
            {
                // A missing object, or one that is not a T, throws inside the lock; patches
                // already applied in this call stay applied, and no event is published for them.
                var target = objects.Find(o => o.UniqueId == patch.ObjectId) as T
                    ?? throw new InvalidOperationException($"The project holds no {typeof(T).Name} {patch.ObjectId}.");
                patch.ApplyTo(target);
                return (PropertyObject)(object)target;
            }, patch => patch.Replacements.Select(r => r.Key));

        /// <summary>
        /// The results are a list taken at call time, so changes to the store during enumeration do
        /// not reach it.
        /// </summary>
        public IAsyncEnumerable<T> GetByFilterAsync<T>(Expression<Func<T, bool>> filter = null, GetOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            Select(filter).ToAsyncEnumerable();

        public IAsyncEnumerable<TResult> GetByFilterAsync<T, TResult>(Expression<Func<T, bool>> filter = null, Expression<Func<T, TResult>> selector = null, CancellationToken cancellationToken = default) where T : class =>
            Select(filter).Select(selector.Compile()).ToAsyncEnumerable();

        public IAsyncEnumerable<NameIdPair> GetNamesAndIdsAsync<T>(Expression<Func<T, bool>> filter = null, CancellationToken cancellationToken = default) where T : class =>
            Select(filter).Cast<PropertyObject>().Select(o => new NameIdPair(o.UniqueId, o.Name)).ToAsyncEnumerable();

        public Task<int> GetAllCountAsync<T>(CancellationToken cancellationToken = default) where T : class => Task.FromResult(Select<T>(null).Count);

        public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, CancellationToken cancellationToken) where T : class => GetCountAsync(filter, null, cancellationToken);

        public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, GetCountOptions options = null, CancellationToken cancellationToken = default) where T : class =>
            Task.FromResult(Select(filter).Count);

        public IAsyncEnumerable<T> GetByIdsAsync<T>(IEnumerable<Guid> ids, GetOptions options, CancellationToken cancellationToken = default) where T : class
        {
            // The set collapses repeated ids; results come in store order, one per object,
            // whatever the order of the ids.
            var wanted = new HashSet<Guid>(ids);
            return Select<T>(null).Where(o => wanted.Contains(((PropertyObject)(object)o).UniqueId)).ToAsyncEnumerable();
        }

        /// <summary>The objects of type <typeparamref name="T"/> that match <paramref name="filter"/> (all for null), as they are now.</summary>
        protected List<T> Select<T>(Expression<Func<T, bool>> filter) where T : class
        {
            var match = filter?.Compile() ?? (_ => true);
            // Locking the same list that Change locks means a read never sees a batch half
            // applied.
            lock (_store.Objects)
            {
                // OfType also yields subtypes of T; IsInScope then drops what a screen service
                // does not serve, before the filter runs.
                return _store.Objects.OfType<T>().Where(o => IsInScope((PropertyObject)(object)o)).Where(match).ToList();
            }
        }

        /// <summary>Runs <paramref name="change"/> for each item under the store's lock and publishes what it changed.</summary>
        protected Task<ChangeInfoCollection> Change<TItem>(IEnumerable<TItem> items, ChangeType changeType, Func<List<PropertyObject>, TItem, PropertyObject> change, Func<TItem, IEnumerable<string>> propertyFullNames = null)
        {
            var changes = new ChangeInfoCollection();
            lock (_store.Objects)
            {
                foreach (var item in items)
                {
                    // The delegate works on the live list and returns the object it touched, or
                    // null to report nothing.
                    var changed = change(_store.Objects, item);
                    if (changed != null)
                    {
                        // ParentIds is copied into a new list; the name falls back to Name when
                        // FullName is null, and the property names fall back to an empty list.
                        changes.Add(new ChangeInfo(changeType, changed.Type, changed.UniqueId)
                        {
                            ParentIds = changed.ParentIds.ToList(),
                            ObjectFullName = changed.FullName ?? changed.Name,
                            PropertyFullNames = propertyFullNames?.Invoke(item).ToList() ?? new List<string>()
                        });
                    }
                }
            }

            // An empty batch neither marks the store changed nor publishes anything.
            if (changes.Any())
            {
                _store.IsChanged = true;
                // Published after the lock is released, as one event for the whole batch, with
                // each object type listed once; when no event manager is registered, nothing is
                // published.
                _domainServiceProvider.GetService<IEventManager>()?.Publish(new ObjectModifiedEventArgs
                {
                    ObjectTypes = changes.Select(c => c.ObjectType).Distinct().ToList(),
                    ChangeInfo = changes,
                    StoreInfo = new StoreInfo { StoreId = _store.ProjectId, StoreType = StoreType.Project },
                    ScreenUniqueId = ScreenUniqueId
                });
            }

            return Task.FromResult(changes);
        }

        /// <summary>Whether the service serves the object (a service of one screen serves that screen's objects only).</summary>
        protected virtual bool IsInScope(PropertyObject propertyObject) => true;

        /// <summary>The screen whose objects the service changes (its changes name it); null for a service of the project.</summary>
        protected virtual Guid? ScreenUniqueId => null;
    }
}
