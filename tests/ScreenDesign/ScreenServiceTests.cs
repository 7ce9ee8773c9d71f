/*
 * Tests the per-screen IScreenService and the IScreenDesignService that a designer domain hands
 * out per project. The tests cover patching an object and then restoring it from a backup,
 * removing a screen (which publishes a CacheEntryExpiredEvent and makes its screen service fail),
 * backing up and restoring a removed screen with its objects, and local variables scoped to one
 * screen. Each test builds its own event manager, provider and project.
 */
namespace Bellero.Tests.ScreenDesign
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>The screen editor changes a screen's objects through the service of that screen, which the domain hands out per screen.</summary>
    [Collection("UIServiceProvider")]
    public class ScreenServiceTests
    {
        [Fact]
        public async Task AMovedObjectIsPutBackFromItsBackup()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var modified = new List<ObjectModifiedEventArgs>();
            // Collects every ObjectModifiedEventArgs so the test can check which screen the patch
            // reports.
            events.Subscribe<ObjectModifiedEventArgs>(modified.Add);
            var provider = DomainServicesTests.StartDesigner(events);
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            var screenInfo = (await factory.GetInstance<IScreenDesignService>(store).AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null))[0];
            // The screen service is bound to one screen by the store and that screen's UniqueId.
            var screenService = factory.GetInstance<IScreenService>(store, screenInfo.UniqueId);

            var screen = await screenService.GetScreenAsync();
            var lamp = new GraphicObject { UniqueId = Guid.NewGuid(), SubType = "Lamp", Location = new PositionProperty { Left = 10, Top = 20 } };
            screen.Children.Add(lamp);
            // The lamp is added to the loaded screen's children and then announced to the service,
            // so that later lookups by id find it.
            await screenService.NotifyAddRangeAsync(new PropertyObject[] { lamp }, null);
            // The backup holds only the values to put back; its UniqueId matches the lamp's.
            var backup = new GraphicObject { UniqueId = lamp.UniqueId, Location = new PositionProperty { Left = 10, Top = 20 } };

            // The patch path "Location.Left" is dotted and reaches a member inside the Location
            // struct property.
            await screenService.ApplyPatchesAsync(new List<IPatch<PropertyObject>> { new Patch<PropertyObject>(lamp.UniqueId).Replace("Location.Left", 50) });
            Assert.Equal(50, (await screenService.GetPropertyObjectsAsync(new[] { lamp.UniqueId }))[lamp.UniqueId].GetValue("Location.Left"));
            Assert.Equal(screenInfo.UniqueId, modified.Last().ScreenUniqueId);

            // Only the listed path, Location.Left, is restored for the listed id. The check reads
            // the original lamp object, so the restore writes into the instance the screen holds.
            await screenService.RestoreBackupAsync(new PropertyObject[] { backup }, new[] { lamp.UniqueId }, new[] { "Location.Left" });
            Assert.Equal(10, lamp.Location.Left);
        }

        [Fact]
        public async Task TheEditorOfARemovedScreenIsToldItsScreenExpired()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            var designService = factory.GetInstance<IScreenDesignService>(store);
            var screenId = (await designService.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null))[0].UniqueId;
            var expired = new List<object>();
            // The event's key is recorded; after the removal it is expected to be the removed
            // screen's UniqueId.
            events.Subscribe<CacheEntryExpiredEvent>(e => expired.Add(e.Key));

            await designService.RemoveNavigationItemsAsync(new[] { screenId });

            Assert.Equal(new object[] { screenId }, expired);
            // Asked through a screen service, the removed screen throws ObjectNotFoundException,
            // while the design service's GetScreenAsync returns null, as asserted below.
            await Assert.ThrowsAsync<ObjectNotFoundException>(() => factory.GetInstance<IScreenService>(store, screenId).GetScreenAsync());
        }

        [Fact]
        public async Task ARemovedScreenComesBackFromItsBackupWithItsObjects()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            var designService = factory.GetInstance<IScreenDesignService>(store);
            // The screen is created with number 3, so its name reads "Screen3" after the restore.
            var info = (await designService.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 3, 1, null))[0];
            var lamp = new GraphicObject { UniqueId = Guid.NewGuid(), SubType = "Lamp" };
            (await designService.GetScreenAsync(info.UniqueId)).Children[0].Children.Add(lamp);
            // Each run uses a fresh temporary backup folder.
            var backupFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());

            await designService.TakeBackUpAsync(new[] { info.UniqueId }, backupFolder, NavigationRootFolderType.Screens, true);
            await designService.RemoveNavigationItemsAsync(new[] { info.UniqueId });
            // The removal is confirmed before restoring, so the later lookup can only succeed
            // through the backup.
            Assert.Null(await designService.GetScreenAsync(info.UniqueId));
            var itemsToAdd = new MultiValueDictionary<Guid, UniqueObjectInfoBase>();
            // The screen to restore is filed under the key Guid.Empty; it was created with no
            // parent folder.
            itemsToAdd.Add(Guid.Empty, info);
            await designService.RestoreDataFromBackUpAsync(itemsToAdd, NavigationRootFolderType.Screens, backupFolder);

            var restored = await designService.GetScreenAsync(info.UniqueId);
            Assert.Equal("Screen3", restored.Name);
            // The restored screen holds the lamp with its original UniqueId, so the backup kept
            // the objects as well as the screen.
            Assert.Equal(lamp.UniqueId, Assert.Single(restored.Children[0].Children).UniqueId);
        }

        [Fact]
        public async Task ALocalVariableBelongsToItsScreenAlone()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            var designService = factory.GetInstance<IScreenDesignService>(store);
            var first = (await designService.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null))[0].UniqueId;
            var second = (await designService.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 2, 2, null))[0].UniqueId;
            // The project variable count is taken first so the last assertion can show that the
            // local variable did not add to it.
            var projectVariables = await factory.GetInstance<IVariableService>(store).GetAllCountAsync<Variable>();

            // The local variable service is bound to the store and to the first screen's id.
            await factory.GetInstance<ILocalVariableService>(store, first).AddRangeAsync(new[] { new LocalVariable { Name = "Counter", DataType = "INT" } }, null);

            Assert.Equal(1, await factory.GetInstance<ILocalVariableService>(store, first).GetAllCountAsync<LocalVariable>());
            // The second screen's service starts empty and does not see the first screen's
            // variable.
            Assert.Equal(0, await factory.GetInstance<ILocalVariableService>(store, second).GetAllCountAsync<LocalVariable>());
            Assert.Equal(projectVariables, await factory.GetInstance<IVariableService>(store).GetAllCountAsync<Variable>());
        }
    }
}
