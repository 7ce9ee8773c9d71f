/*
 * Drives one accessory add through the limit handler and the application context's undo stack
 * against an in-memory accessory service, then undoes and redoes it. The test builds a Unity
 * container and passes it to UIServiceProvider.Initialize before resolving the provider that the
 * handler factory takes. It sets a current editor on a project store before any step is pushed.
 * The nested Accessories class keeps a plain list: add appends, delete removes by id, and get by
 * ids returns copies. GetAllCountAsync reports the list's count, and its other members throw
 * NotSupportedException.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.SystemArchitecture.Undo;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AccessoryManagement;
    using global::Domain.Core.Common;
    using Unity;
    using Xunit;

    /// <summary>
    /// An accessory is added to the target as the accessory editor adds it: the add command runs inside the limit handler of
    /// the accessory's type and is undoable. (Past the limit the handler shows a message dialog, which needs WPF.)
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AccessoryTests
    {
        [Fact]
        public async Task AnAccessoryIsAddedThroughItsLimitHandlerAndTheAddIsUndoable()
        {
            var container = new UnityContainer();
            UIServiceProvider.Initialize(container);
            var provider = container.Resolve<IUIServiceProvider>();
            var store = new Accessories();
            var context = new ApplicationContext(new EventManagerImpl(new Prism.Events.EventAggregator()));
            // The store here is a fresh project store id, not one opened through the designer; the
            // accessory service below is the local list and does not read this store.
            context.SetCurrentEditor(new CurrentEditorTests.Editor(new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project }));
            // The handler is made for UsbBarCodeReader, the same type that each accessory built by
            // Add carries.
            var handler = AccessoryLimitExceptionFactory.CreateApplicationExceptionHandler(provider, AccessoryType.UsbBarCodeReader);
            // Each call builds a new reader with a fresh id and returns the handler's result. The
            // lambda pushes the add command, so the command runs only when the handler invokes it.
            // The backup data is given that reader's id.
            Task<bool> Add(string name)
            {
                var reader = new Accessory { UniqueId = Guid.NewGuid(), Name = name, AccessoryType = AccessoryType.UsbBarCodeReader };
                return handler.HandleApplicationLimitAsync(() =>
                    context.AddToUndoStack(new AccessoryAddCommand(store, new List<Accessory> { reader }, new AccessoryBackupData(store, new List<Guid> { reader.UniqueId }))));
            }

            // The handler reports true here, and the list then holds exactly one reader.
            Assert.True(await Add("Reader1"));
            Assert.Equal("Reader1", Assert.Single(store.Items).Name);
            // Undo empties the list, and redo brings back a reader named Reader1; the check is on
            // the name, not on the object instance.
            await context.Undo();
            Assert.Empty(store.Items);
            await context.Redo();
            Assert.Equal("Reader1", Assert.Single(store.Items).Name);
        }

        /// <summary>The accessories of one target.</summary>
        private sealed class Accessories : IAccessoryService
        {
            /// <summary>
            /// Items is the whole store, and the test reads it directly to check adds and deletes.
            /// </summary>
            public List<Accessory> Items { get; } = new List<Accessory>();

            public Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default) where T : class
            {
                // Cast throws if models hold anything that is not an Accessory. Each accessory
                // yields one Add change carrying the model's own Type and id.
                var added = models.Cast<Accessory>().ToList();
                Items.AddRange(added);
                return Task.FromResult(new ChangeInfoCollection(added.Select(a => new ChangeInfo(ChangeType.Add, a.Type, a.UniqueId))));
            }

            public Task<ChangeInfoCollection> DeleteRangeAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
            {
                Items.RemoveAll(a => ids.Contains(a.UniqueId));
                // One Delete change is reported per requested id, including ids that were not in
                // the list.
                return Task.FromResult(new ChangeInfoCollection(ids.Select(id => new ChangeInfo(ChangeType.Delete, ObjectType.Accessory, id))));
            }

            /// <summary>
            /// Returns new Accessory objects with only UniqueId, Name and AccessoryType copied, so
            /// a caller cannot change the stored item through them. A T other than Accessory yields
            /// nothing through OfType, and the list is built when the method is called.
            /// </summary>
            public IAsyncEnumerable<T> GetByIdsAsync<T>(IEnumerable<Guid> ids, GetOptions options, CancellationToken cancellationToken = default) where T : class =>
                Yield(Items.Where(a => ids.Contains(a.UniqueId)).Select(a => new Accessory { UniqueId = a.UniqueId, Name = a.Name, AccessoryType = a.AccessoryType }).OfType<T>().ToList());

            public Task<ChangeInfoCollection> UpdateRangeAsync<T>(IList<T> models, UpdateOperationOptions options, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            public Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            public IAsyncEnumerable<T> GetByFilterAsync<T>(Expression<Func<T, bool>> filter = null, GetOptions options = null, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            public IAsyncEnumerable<TResult> GetByFilterAsync<T, TResult>(Expression<Func<T, bool>> filter = null, Expression<Func<T, TResult>> selector = null, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            public IAsyncEnumerable<NameIdPair> GetNamesAndIdsAsync<T>(Expression<Func<T, bool>> filter = null, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            /// <summary>
            /// Counts every accessory whatever T is.
            /// </summary>
            public Task<int> GetAllCountAsync<T>(CancellationToken cancellationToken = default) where T : class => Task.FromResult(Items.Count);

            public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, CancellationToken cancellationToken) where T : class => throw new NotSupportedException();

            public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, GetCountOptions options = null, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            /// <summary>
            /// Wraps a ready list as an async stream. The await after the loop gives the async
            /// iterator its await on a task that is already complete, so the method does not
            /// suspend there.
            /// </summary>
            private static async IAsyncEnumerable<T> Yield<T>(IEnumerable<T> items, [EnumeratorCancellation] CancellationToken cancellationToken = default)
            {
                foreach (var item in items)
                {
                    yield return item;
                }

                await Task.CompletedTask.ConfigureAwait(false);
            }
        }
    }
}
