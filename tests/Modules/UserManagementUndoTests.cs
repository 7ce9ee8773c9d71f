namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.UserManagement;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// Deleting a user is undoable: the user comes back from the backup with its id, name and password, and the password
    /// is never written to the backup on disk.
    /// </summary>
    public class UserManagementUndoTests
    {
        [Fact]
        public async Task UndoOfAUserDeleteRestoresTheUserWithItsPasswordKeptOutOfTheBackupFile()
        {
            var password = "pw-" + Guid.NewGuid().ToString("N");
            var groupId = Guid.NewGuid();
            var ann = new User { UniqueId = Guid.NewGuid(), Name = "Ann", Password = password, GroupId = groupId };
            var service = new Users(ann);
            var context = new ApplicationContext(new EventManagerImpl(new Prism.Events.EventAggregator()));
            context.SetCurrentEditor(new CurrentEditorTests.Editor(new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project }));

            await context.AddToUndoStack(new DeleteUserCommand(service, "Ann", groupId, new UserBackupData(service, new List<Guid> { ann.UniqueId }), "UserGroupEditor"));
            Assert.Empty(service.Items);
            var backups = Directory.GetFiles(Path.Combine(Path.GetTempPath(), "Bellero", "Backup"), "*.json", SearchOption.AllDirectories);
            Assert.Contains(backups, f => File.ReadAllText(f).Contains(ann.UniqueId.ToString()));
            Assert.DoesNotContain(backups, f => File.ReadAllText(f).Contains(password));

            await context.Undo();

            var restored = Assert.Single(service.Items);
            Assert.NotSame(ann, restored);
            Assert.Equal(new object[] { ann.UniqueId, "Ann", password, groupId }, new object[] { restored.UniqueId, restored.Name, restored.Password, restored.GroupId });
        }

        /// <summary>The users of a store, in memory.</summary>
        private sealed class Users : IUserManagementService
        {
            public Users(params User[] users) => Items = users.ToList();

            public List<User> Items { get; }

            public Task<ChangeInfoCollection> AddRangeAsync<T>(IList<T> models, AddOperationOptions options, CancellationToken cancellationToken = default) where T : class
            {
                Items.AddRange(models.Cast<User>());
                return Task.FromResult(new ChangeInfoCollection(models.Cast<User>().Select(u => new ChangeInfo(ChangeType.New, ObjectType.User, u.UniqueId))));
            }

            public Task<ChangeInfoCollection> DeleteRangeAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
            {
                Items.RemoveAll(u => ids.Contains(u.UniqueId));
                return Task.FromResult(new ChangeInfoCollection(ids.Select(id => new ChangeInfo(ChangeType.Delete, ObjectType.User, id))));
            }

            public Task<ChangeInfoCollection> UpdateRangeAsync<T>(IList<T> models, UpdateOperationOptions options, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            public Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default) where T : class => throw new NotSupportedException();

            public IAsyncEnumerable<T> GetByFilterAsync<T>(Expression<Func<T, bool>> filter = null, GetOptions options = null, CancellationToken cancellationToken = default) where T : class =>
                Yield(Items.OfType<T>().Where(filter?.Compile() ?? (_ => true)).ToList());

            public IAsyncEnumerable<TResult> GetByFilterAsync<T, TResult>(Expression<Func<T, bool>> filter = null, Expression<Func<T, TResult>> selector = null, CancellationToken cancellationToken = default) where T : class =>
                Yield(Items.OfType<T>().Where(filter?.Compile() ?? (_ => true)).Select(selector.Compile()).ToList());

            public Task<int> GetAllCountAsync<T>(CancellationToken cancellationToken = default) where T : class => Task.FromResult(Items.OfType<T>().Count());

            public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, CancellationToken cancellationToken) where T : class => GetCountAsync(filter, null, cancellationToken);

            public Task<int> GetCountAsync<T>(Expression<Func<T, bool>> filter, GetCountOptions options = null, CancellationToken cancellationToken = default) where T : class =>
                Task.FromResult(Items.OfType<T>().Count(filter.Compile()));

            public IAsyncEnumerable<T> GetByIdsAsync<T>(IEnumerable<Guid> ids, GetOptions options, CancellationToken cancellationToken = default) where T : class =>
                Yield(Items.Where(u => ids.Contains(u.UniqueId)).OfType<T>().ToList());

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
}
