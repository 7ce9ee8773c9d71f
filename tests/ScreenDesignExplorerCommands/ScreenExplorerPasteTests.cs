/*
 * Drives the explorer's paste through the design service. A copy is written with
 * ScreenExplorerBackupData.TakeBackUpAsync, read back with ScreenObjectInfoLoader, and pasted with
 * AddWithOverwriteAsync. In the first test, the paste lands on the number of an existing screen
 * and replaces it with a new UniqueId and freshly identified objects. A BackupProvider backup
 * taken just before the paste then lets RemoveItemsWithReplaceAsync put the original back. In the
 * second test, a pasted folder becomes a new folder with its own master screen, and its screens
 * are renumbered by ScreenCopyPasteHelper.
 */
namespace Bellero.Tests.ScreenDesignExplorerCommands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Bellero.Modules.ScreenDesign.ViewModels;
    using Bellero.Modules.ScreenDesign.Views;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.ScreenDesign;
    using Xunit;

    /// <summary>The screen-design explorer's paste: a copied screen pasted over the screen of its number replaces it, and the undo puts the replaced one back.</summary>
    [Collection("UIServiceProvider")]
    public class ScreenExplorerPasteTests
    {
        [Fact]
        public async Task AScreenPastedOverItsNumberReplacesTheScreenAndItsUndoPutsTheReplacedOneBack()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var factory = provider.Resolve<IServiceClientFactory>();
            var store = DomainServicesTests.OpenProject(provider);
            var service = factory.GetInstance<IScreenDesignService>(store);
            // The original screen takes number 1, the number the paste targets below.
            var original = (await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 1, 1, null)).Single();
            var screenService = factory.GetInstance<IScreenService>(store, original.UniqueId);
            var lamp = new GraphicObject { UniqueId = Guid.NewGuid(), Name = "Lamp1", SubType = "Lamp" };
            (await screenService.GetScreenAsync()).Children[0].Children.Add(lamp);
            await screenService.NotifyAddRangeAsync(new PropertyObject[] { lamp }, null);

            // The copy, as the explorer writes and reads it.
            var copyFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            await new ScreenExplorerBackupData(service, new[] { original.UniqueId }) { ObjectType = ObjectType.Panel }.TakeBackUpAsync(copyFolder);
            // The copied items come back keyed by UniqueId; their values are what the paste
            // receives.
            var copied = ScreenObjectInfoLoader.LoadItemsFromMetaData(copyFolder, NavigationRootFolderType.Screens);

            // The paste keeps a backup of the screen it overwrites, then pastes.
            var overwritten = new BackupProvider(new ScreenExplorerBackupData(service, new[] { original.UniqueId }) { ObjectType = ObjectType.Panel });
            // The backup must be taken before the paste, because the paste removes the original
            // screen, as asserted below.
            await overwritten.CreateBackup();
            // Pasting at number 1, the original's number, makes this an overwrite.
            var pasted = (await service.AddWithOverwriteAsync(copied.Values, null, 1, NavigationRootFolderType.Screens, copyFolder, false)).Single();

            // The pasted screen keeps number 1 but gets a new UniqueId, and its lamp keeps its
            // name under a new UniqueId.
            Assert.NotEqual(original.UniqueId, pasted.UniqueId);
            Assert.Equal(1, pasted.Id);
            Assert.Null(service.GetNavigationObject(original.UniqueId));
            var pastedScreen = await service.GetScreenAsync(pasted.UniqueId);
            Assert.Equal("Lamp1", pastedScreen.Children[0].Children.Single().Name);
            Assert.NotEqual(lamp.UniqueId, pastedScreen.Children[0].Children.Single().UniqueId);

            // The backup folder is read the same way as the copy folder, so the original's info is
            // found under its own UniqueId.
            var replacedBy = ScreenObjectInfoLoader.LoadItemsFromMetaData(overwritten.BackupFolderPath, NavigationRootFolderType.Screens);
            // The pasted screen's id is mapped to the original's info: the pasted screen is
            // removed and the original is restored from the backup folder.
            await service.RemoveItemsWithReplaceAsync(new Dictionary<Guid, UniqueObjectInfoBase> { [pasted.UniqueId] = replacedBy[original.UniqueId] }, NavigationRootFolderType.Screens, overwritten.BackupFolderPath);

            Assert.Null(service.GetNavigationObject(pasted.UniqueId));
            // After the undo, the screens folder lists only the original again.
            Assert.Equal(new[] { original.UniqueId }, (await service.GetScreensFolderAsync()).Children.Select(c => c.UniqueId));
            // The lamp comes back with its original UniqueId, not the copy's.
            Assert.Equal(lamp.UniqueId, (await service.GetScreenAsync(original.UniqueId)).Children[0].Children.Single().UniqueId);
        }

        [Fact]
        public async Task APastedFolderIsANewFolderWithItsOwnMasterScreenAndScreens()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IScreenDesignService>(DomainServicesTests.OpenProject(provider));
            // The folder takes number 1 at the top level.
            var folder = (ScreenFolderInfo)(await service.AddNavigationFolderAsync(NavigationType.Icon, 1, null)).Single();
            await service.AddNavigationScreenItemAsync(ObjectType.Screen, LayoutType.Canvas, 2, 1, folder.UniqueId);
            // A new folder's first child is the master screen created with it, here seen once the
            // screen numbered 2 has been added.
            Assert.Equal(ObjectType.MasterScreen, ((ScreenFolderInfo)service.GetNavigationObject(folder.UniqueId)).Children.First().ObjectType);

            var copyFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            await new ScreenExplorerBackupData(service, new[] { folder.UniqueId }) { ObjectType = ObjectType.Panel }.TakeBackUpAsync(copyFolder);
            var copied = ScreenObjectInfoLoader.LoadItemsFromMetaData(copyFolder, NavigationRootFolderType.Screens);
            // The explorer numbers the copies from the paste's start number on (the folder 1 and its screen 2 become 10 and 11).
            Assert.True(ScreenCopyPasteHelper.ValidateAndUpdateExpectedIDs(copied.Values, 10, 1).validate);
            // The paste passes number 2 to AddWithOverwriteAsync while the items already carry the
            // renumbered ids 10 and 11.
            var pasted = await service.AddWithOverwriteAsync(copied.Values, null, 2, NavigationRootFolderType.Screens, copyFolder, false);

            var newFolder = (ScreenFolderInfo)service.GetNavigationObject(pasted.OfType<ScreenFolderInfo>().Single().UniqueId);
            Assert.NotEqual(folder.UniqueId, newFolder.UniqueId);
            // The copy gets its own master screen, not a reference to the source folder's.
            Assert.NotEqual(folder.MasterScreenId, newFolder.MasterScreenId);
            // The new master screen takes the source folder's navigation type, Icon.
            Assert.Equal(NavigationType.Icon, ((MasterScreen)await service.GetScreenAsync(newFolder.MasterScreenId)).MasterScreenType);
            Assert.Equal(new[] { ObjectType.MasterScreen, ObjectType.Screen }, newFolder.Children.Select(c => c.ObjectType).ToArray());
            // The folder is 10 and the screen 11, as renumbered above; the master screen keeps 0.
            Assert.Equal(new[] { 10, 0, 11 }, new[] { newFolder.Id }.Concat(newFolder.Children.Select(c => c.Id)).ToArray());
            Assert.Equal(2, await service.GetTotalCountAsync(NavigationRootFolderType.Screens));
            // The new folder is listed at the top level after the source folder.
            Assert.Equal(new[] { folder.UniqueId, newFolder.UniqueId }, (await service.GetScreensFolderAsync()).Children.Select(c => c.UniqueId));
        }
    }
}
