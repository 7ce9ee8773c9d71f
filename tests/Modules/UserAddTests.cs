namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.UserManagement;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.UserManagement;
    using Xunit;

    /// <summary>
    /// A user is added to a group as one undoable step, as the user editor adds it (with no password), and gets its
    /// password as the next, in one patch with the flag that the password is no hash; undoing that step takes the
    /// password away again and leaves the user in its group.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class UserAddTests
    {
        [Fact]
        public async Task AUserIsAddedToAGroupAndGetsItsPassword()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var store = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IUserManagementService>(store);
            var group = new UserGroup { UniqueId = Guid.NewGuid(), Name = "Operators" };
            await service.AddRangeAsync(new List<UserGroup> { group }, new AddOperationOptions());
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(store));
            var bob = new User { UniqueId = Guid.NewGuid(), Name = "Bob", GroupId = group.UniqueId, HasHashedPassword = true };

            await context.AddToUndoStack(new AddUserCommand(service, new List<User> { bob }, group.UniqueId, new UserBackupData(service, new List<Guid> { bob.UniqueId })));
            var added = Assert.Single(await service.GetByFilterAsync<User>(u => u.GroupId == group.UniqueId).ToListAsync());
            var password = PatchInfo.Create(added, nameof(User.Password), "Bob-2024");
            password.PatchPropertyInfos.Add(PatchPropertyInfo.Create(added, nameof(User.HasHashedPassword), false));
            await context.AddToUndoStack(new UpdateUserManagementDataByPatchCommand<User>(service, new List<PatchInfo> { password }, new PatchFactory(), "UserGroupEditor", "Bob", nameof(User.Password), group.UniqueId));

            var user = Assert.Single(await service.GetByFilterAsync<User>(u => u.GroupId == group.UniqueId).ToListAsync());
            Assert.Equal(new object[] { "Bob", "Bob-2024", false }, new object[] { user.Name, user.Password, user.HasHashedPassword });

            await context.Undo();

            Assert.Equal(new object[] { "Bob", null, true }, new object[] { user.Name, user.Password, user.HasHashedPassword });
        }
    }
}
