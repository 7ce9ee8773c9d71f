/*
 * Tests ScreenObjectInfoLoader.LoadItemsFromMetaData against a project folder written by hand.
 * Each item gets a folder named after its UniqueId under the root, holding a serialized
 * Metadata.dat, and folder items also get an empty Folder.dat. The root gets a Hierarchy.dat with
 * the tree of ids. The loader returns a map keyed by UniqueId. The tests check parents, the order
 * of children, the master screen entry each folder gains as its first child, and that folders
 * nested deeper than two levels are dropped. Each test instance writes to its own temporary
 * folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.Shared.Serialization;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;
using Xunit;

namespace Bellero.Tests.ScreenDesign
{
    /// <summary>The screen-design explorer's tree as it is read back from a project's screen metadata.</summary>
    public sealed class ScreenExplorerTreeTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so the fresh GUID gives every
        /// test a folder of its own.
        /// </summary>
        private readonly string _projectFolder = Path.Combine(Path.GetTempPath(), "ScreenExplorerTreeTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The existence check lets Dispose run even when nothing was written.
            if (Directory.Exists(_projectFolder))
            {
                Directory.Delete(_projectFolder, true);
            }
        }

        /// <summary>
        /// Stores one item and returns its hierarchy node. The children are passed in already
        /// stored, so the arguments write the inner items before the outer one.
        /// </summary>
        private Hierarchy Store(string root, UniqueObjectInfoBase info, params Hierarchy[] children)
        {
            var folder = Path.Combine(_projectFolder, root, info.UniqueId.ToString());
            Directory.CreateDirectory(folder);
            // Only folder items get the Folder.dat marker.
            if (info is INavigationFolderObjectInfo)
            {
                File.WriteAllText(Path.Combine(folder, "Folder.dat"), string.Empty);
            }

            Serializer.SerializeToFile(info, Path.Combine(folder, "Metadata.dat"));
            return new Hierarchy { ObjectId = info.UniqueId, Children = children.ToList() };
        }

        /// <summary>
        /// Writes the top-level nodes, with their nested children, as the root's Hierarchy.dat.
        /// </summary>
        private void StoreHierarchy(string root, params Hierarchy[] hierarchies) =>
            Serializer.SerializeToFile(hierarchies.ToList(), Path.Combine(_projectFolder, root, "Hierarchy.dat"));

        /// <summary>
        /// Screens are given a Grid layout so a test can check that the layout survives the round
        /// trip. Their Order is left unset.
        /// </summary>
        private static ScreenInfo Screen(int id, string name) =>
            new ScreenInfo { UniqueId = Guid.NewGuid(), Id = id, Name = name, ObjectType = ObjectType.Screen, LayoutType = LayoutType.Grid };

        /// <summary>
        /// The MasterScreenId is a fresh GUID with no metadata stored for it. The first test
        /// expects the loader to add a child named "MasterScreen" carrying that id.
        /// </summary>
        private static ScreenFolderInfo Folder(int id, string name, int order) =>
            new ScreenFolderInfo { UniqueId = Guid.NewGuid(), Id = id, Name = name, Order = order, MasterScreenId = Guid.NewGuid(), NavigationType = NavigationType.Slide };

        [Fact]
        public void TheScreensOfAProjectLoadUnderTheirFoldersWithTheFoldersMasterScreenFirst()
        {
            var main = Folder(1, "Main", 1);
            var home = Screen(7, "Home");
            home.Order = 1;
            var settings = Screen(8, "Settings");
            settings.Order = 2;
            var alarm = Screen(9, "Alarm");
            Directory.CreateDirectory(Path.Combine(_projectFolder, "Screens"));
            StoreHierarchy("Screens",
                Store("Screens", main, Store("Screens", home), Store("Screens", settings)),
                Store("Screens", alarm));

            // Expected count of 5: the Main folder, its MasterScreen, Home and Settings, plus
            // Alarm at the top level.
            var items = ScreenObjectInfoLoader.LoadItemsFromMetaData(_projectFolder, NavigationRootFolderType.Screens);

            var folder = Assert.IsType<ScreenFolderInfo>(items[main.UniqueId]);
            // Ordered by Order, the master screen comes first, then Home (Order 1) and Settings
            // (Order 2).
            Assert.Equal(new[] { "MasterScreen", "Home", "Settings" }, folder.Children.OrderBy(c => c.Order).Select(c => c.Name));
            Assert.Equal(main.MasterScreenId, folder.Children.OrderBy(c => c.Order).First().UniqueId);
            Assert.Same(folder, ((ScreenInfo)items[home.UniqueId]).Parent);
            Assert.Equal(LayoutType.Grid, ((ScreenInfo)items[settings.UniqueId]).LayoutType);
            // Alarm is stored at the top level of the hierarchy, so it has no parent.
            Assert.Null(((ScreenInfo)items[alarm.UniqueId]).Parent);
            Assert.Equal(5, items.Count);
        }

        [Fact]
        public void ScreenFoldersNestTwoLevelsAndADeeperFolderIsLeftOutWithItsScreens()
        {
            var level1 = Folder(1, "Level1", 1);
            var level2 = Folder(2, "Level2", 1);
            var level3 = Folder(3, "Level3", 1);
            var inLevel2 = Screen(20, "InLevel2");
            var inLevel3 = Screen(30, "InLevel3");
            Directory.CreateDirectory(Path.Combine(_projectFolder, "Screens"));
            // The tree is Level1 > Level2 > (InLevel2, Level3 > InLevel3).
            StoreHierarchy("Screens",
                Store("Screens", level1,
                    Store("Screens", level2,
                        Store("Screens", inLevel2),
                        Store("Screens", level3, Store("Screens", inLevel3)))));

            var items = ScreenObjectInfoLoader.LoadItemsFromMetaData(_projectFolder, NavigationRootFolderType.Screens);

            // Level2, the second folder level, is loaded and becomes its screen's parent.
            Assert.Contains(level2.UniqueId, items.Keys);
            Assert.Same(items[level2.UniqueId], ((ScreenInfo)items[inLevel2.UniqueId]).Parent);
            // Level3 would be a third folder level, so it is absent together with the screen
            // inside it.
            Assert.DoesNotContain(level3.UniqueId, items.Keys);
            Assert.DoesNotContain(inLevel3.UniqueId, items.Keys);
        }
    }
}
