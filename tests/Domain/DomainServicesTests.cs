/*
 * Starts the designer's service containers the way the application does and checks user-group
 * edits made through undoable commands. StartDesigner wires the UI container and the domain
 * provider so that both reach the same event manager and app env service. OpenProject turns the
 * current project id into the StoreInfo that services are requested for. Each test gets a user
 * management service from the client factory and runs a command through an ApplicationContext
 * whose editor is on that project. It then reads the store and the published events back.
 */
namespace Bellero.Tests.DomainLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.UserManagement;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.UserManagement;
    using Unity;
    using Xunit;

    /// <summary>
    /// The designer's start registers the domain services of the open project, and a module's editor reaches them through
    /// the service client factory: what it adds is there for the next read, and the change is published to the views.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DomainServicesTests
    {
        /// <summary>
        /// The start as App.RegisterTypes does it: the domain provider in the UI container, its own services, the UI's
        /// event manager handed to the domain side, and the service client factory of the modules.
        /// </summary>
        internal static IUIServiceProvider StartDesigner(IEventManager events)
        {
            // Initialize must run before Instance is read; the provider is static, which is why
            // the class is in the UIServiceProvider collection, whose tests xUnit runs one at a
            // time.
            UIServiceProvider.Initialize(new UnityContainer());
            var uiServiceProvider = UIServiceProvider.Instance;
            var domainServiceProvider = DomainServiceProvider.Instance;
            uiServiceProvider.RegisterInstance<IDomainServiceProvider>(domainServiceProvider);
            domainServiceProvider.RegisterServices();
            uiServiceProvider.RegisterInstance(events);
            // The domain registration resolves from the UI container when asked, so domain
            // services publish through the event manager the test subscribed to.
            domainServiceProvider.AddSingleton<IEventManager, IEventManager>(_ => uiServiceProvider.Resolve<IEventManager>());
            // The method group hands the UI container a factory that asks the domain provider, so
            // the UI side's app env service comes from the domain side.
            uiServiceProvider.RegisterSingleton<IAppEnvService>(domainServiceProvider.GetService<IAppEnvService>);
            uiServiceProvider.RegisterSingleton<IServiceClientFactory, ServiceClientFactory>();
            return uiServiceProvider;
        }

        /// <summary>The store of the open project, as the editors name it.</summary>
        internal static StoreInfo OpenProject(IUIServiceProvider uiServiceProvider) =>
            new StoreInfo { StoreId = uiServiceProvider.Resolve<IAppEnvService>().CurrentProjectId.Value, StoreType = StoreType.Project };

        [Fact]
        public async Task AGroupAddedByTheUserEditorIsReadAgainAndPublished()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var modified = new List<ObjectModifiedEventArgs>();
            // Subscribing before the start collects every ObjectModifiedEventArgs the command
            // publishes.
            events.Subscribe<ObjectModifiedEventArgs>(modified.Add);
            var provider = StartDesigner(events);
            var project = OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            var service = services.GetInstance<IUserManagementService>(project);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));

            // The backup data starts with an empty id list; AddToUndoStack runs the command, since
            // the read after it expects the group to be stored.
            await context.AddToUndoStack(new AddUserGroupCommand(service, new List<UserGroup> { new UserGroup { Name = "Operators" } }, new UserGroupBackupData(service, new List<Guid>())));

            // A second service from the factory reads the group back, so the add must reach the
            // project's store, not only the first service.
            var group = Assert.Single(await UserManagementHelper.GetGroupItemsAsync(services.GetInstance<IUserManagementService>(project)).ToListAsync());
            Assert.Equal("Operators", group.Name);
            var change = Assert.Single(Assert.Single(modified).ChangeInfo);
            Assert.Equal(new object[] { ChangeType.New, ObjectType.UserGroup, group.UniqueId }, new object[] { change.ChangeType, change.ObjectType, change.ObjectId });
            Assert.True(provider.Resolve<IAppEnvService>().IsStoreOpened(project));
        }

        [Fact]
        public async Task AGroupPastedWithTheIdOfAnotherGetsItsOwnSoItsUndoLeavesTheOther()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = StartDesigner(events);
            var project = OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IUserManagementService>(project);
            var original = new UserGroup { UniqueId = Guid.NewGuid(), Name = "Operators" };
            await service.AddRangeAsync(new List<UserGroup> { original }, new AddOperationOptions());
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));

            // The pasted group reuses the original's UniqueId; a count of 2 shows it was stored
            // under an id of its own, and the undo must then remove only the pasted group.
            await context.AddToUndoStack(new AddUserGroupCommand(service, new List<UserGroup> { new UserGroup { UniqueId = original.UniqueId, Name = "Operators_1" } }, new UserGroupBackupData(service, new List<Guid>())));
            Assert.Equal(2, await service.GetAllCountAsync<UserGroup>());
            await context.Undo();

            // Assert.Same expects the very instance that was added, not an equal copy.
            Assert.Same(original, Assert.Single(await service.GetByFilterAsync<UserGroup>().ToListAsync()));
        }
    }
}
