/*
 * Adds one user with a password made unique for each run, deletes that user through the undo stack
 * with a backup, and inspects the backup files under the temp directory. The undo must bring back
 * a new instance of the user with its id, name, password and group. It must also publish exactly
 * one navigation event to the group editor for the user's group. Clearing the history for the
 * project must then delete the backup file.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Modules.UserManagement;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// Deleting a user is undoable: the user comes back from the backup with its id, name and password, the password is
    /// never written to the backup on disk, the undo opens the user's group in the group editor, and the backup goes
    /// with the history.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class UserManagementUndoTests
    {
        [Fact]
        public async Task UndoOfAUserDeleteRestoresTheUserWithItsPasswordKeptOutOfTheBackupFile()
        {
            // The Guid makes the password unique, so finding it in any backup file, even one left
            // by another run, could only mean it was written there.
            var password = "pw-" + Guid.NewGuid().ToString("N");
            var groupId = Guid.NewGuid();
            var ann = new User { UniqueId = Guid.NewGuid(), Name = "Ann", Password = password, GroupId = groupId };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var store = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IUserManagementService>(store);
            await service.AddRangeAsync(new List<User> { ann }, new AddOperationOptions());
            var navigations = new List<NavigateToViewEventArgs>();
            // The subscription is made before the delete and the undo, so every navigation event
            // they publish is collected.
            events.Subscribe<NavigateToViewEventArgs>(navigations.Add);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(store));

            await context.AddToUndoStack(new DeleteUserCommand(service, "Ann", groupId, new UserBackupData(service, new List<Guid> { ann.UniqueId }), "UserGroupEditor"));
            // A count of 0 shows that the delete already ran when the command was added to the
            // stack.
            Assert.Equal(0, await service.GetAllCountAsync<User>());
            // Every JSON file below the backup folder is searched, and files from earlier runs may
            // be there too; the user's id picks out the one backup of this delete.
            var backups = Directory.GetFiles(Path.Combine(Path.GetTempPath(), "Bellero", "Backup"), "*.json", SearchOption.AllDirectories);
            var backup = Assert.Single(backups, f => File.ReadAllText(f).Contains(ann.UniqueId.ToString()));
            Assert.DoesNotContain(backups, f => File.ReadAllText(f).Contains(password));

            await context.Undo();

            var restored = Assert.Single(await service.GetByFilterAsync<User>().ToListAsync());
            // The restored user is a different instance from the one the test added, yet it
            // carries the same id, name, password and group.
            Assert.NotSame(ann, restored);
            Assert.Equal(new object[] { ann.UniqueId, "Ann", password, groupId }, new object[] { restored.UniqueId, restored.Name, restored.Password, restored.GroupId });
            var navigation = Assert.Single(navigations);
            Assert.Equal("UserGroupEditor", navigation.ViewKey);
            // The navigation carries exactly one object, the user's group, identified by groupId.
            Assert.Equal(groupId, Assert.Single(navigation.ObjectsToNavigate).UniqueId);

            // Clearing the undo history of this project is what removes the backup, so the file
            // must be gone right after.
            context.ClearUndoRedoStack(store);
            Assert.False(File.Exists(backup));
        }
    }
}
