namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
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
            var service = new InMemoryStore(ann);
            var context = new ApplicationContext(new EventManagerImpl(new Prism.Events.EventAggregator()));
            context.SetCurrentEditor(new CurrentEditorTests.Editor(new StoreInfo { StoreId = Guid.NewGuid(), StoreType = StoreType.Project }));

            await context.AddToUndoStack(new DeleteUserCommand(service, "Ann", groupId, new UserBackupData(service, new List<Guid> { ann.UniqueId }), "UserGroupEditor"));
            Assert.Empty(service.Items);
            var backups = Directory.GetFiles(Path.Combine(Path.GetTempPath(), "Bellero", "Backup"), "*.json", SearchOption.AllDirectories);
            Assert.Contains(backups, f => File.ReadAllText(f).Contains(ann.UniqueId.ToString()));
            Assert.DoesNotContain(backups, f => File.ReadAllText(f).Contains(password));

            await context.Undo();

            var restored = Assert.IsType<User>(Assert.Single(service.Items));
            Assert.NotSame(ann, restored);
            Assert.Equal(new object[] { ann.UniqueId, "Ann", password, groupId }, new object[] { restored.UniqueId, restored.Name, restored.Password, restored.GroupId });
        }
    }
}
