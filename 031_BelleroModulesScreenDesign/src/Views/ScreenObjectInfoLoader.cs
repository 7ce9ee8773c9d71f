/*
 * Rebuilds a tree of screen or content navigation info objects from a backup folder. It reads the
 * Hierarchy.dat id tree at the root, then walks it recursively and deserializes each object's
 * Metadata.dat from a directory named after its id, treating a directory that holds Folder.dat as
 * a folder. Every loaded object, plus one synthesized master screen entry per screen folder, goes
 * into a single dictionary keyed by unique id, and parent and child links are set along the way.
 * EnumerateAllChildren flattens a folder's loaded descendants in pre-order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ScreenDesign;

using Bellero.Shared;
using Bellero.Shared.Serialization;

namespace Bellero.Modules.ScreenDesign.Views
{
    // ReSharper disable once UseObjectOrCollectionInitializer
    /// <summary>
    ///     Provides loading method to load <see cref="ScreenFolderInfo" /> and <see cref="ContentFolderInfo" /> methods.
    /// </summary>
    public static class ScreenObjectInfoLoader
    {
        /// <summary>
        /// Screen folders load at depths 0 and 1 and content folders only at depth 0. Plain items
        /// load one level deeper than the last folder level.
        /// </summary>
        private const int FolderMaxDepth = 2;
        private const int ContentFolderMaxDepth = 1;
        internal const string ScreenDefaultFolderName = "Screens";
        internal const string ContentDefaultFolderName = "Contents";
        internal const string DefaultHierarchyFileName = "Hierarchy.dat";
        internal const string DefaultFolderDatFileName = "Folder.dat";
        internal const string DefaultMetaDataFileName = "Metadata.dat";
        internal const string MasterScreen = "MasterScreen";

        /// <summary>
        ///     Loads the items from the specified back up folder.
        /// </summary>
        /// <param name="backupFolder">The backup folder.</param>
        /// <param name="rootFolderType">Type of the root folder.</param>
        /// <returns>A list of <see cref="UniqueObjectInfoBase" /> instances.</returns>
        public static Dictionary<Guid, UniqueObjectInfoBase> LoadItemsFromMetaData(string backupFolder, NavigationRootFolderType rootFolderType)
        {
            if (backupFolder == null)
            {
                throw Shared.Exceptions.ArgumentNull(nameof(backupFolder));
            }

            // The root type alone selects the "Screens" or "Contents" subdirectory.
            var rootFolderPath = Path.Combine(backupFolder, rootFolderType == NavigationRootFolderType.Screen ? ScreenDefaultFolderName : ContentDefaultFolderName);

            var allNavigationItems = new Dictionary<Guid, UniqueObjectInfoBase>();

            var hierarchyFilePath = Path.Combine(rootFolderPath, DefaultHierarchyFileName);
            // A missing hierarchy file is not an error and yields an empty dictionary.
            if (!File.Exists(hierarchyFilePath))
            {
                return allNavigationItems;
            }

            var hierarchies = Serializer.DeserializeFromFile<List<Hierarchy>>(hierarchyFilePath);
            // Loading starts at depth 0 with no parent, so top-level objects get a null parent
            // folder.
            LoadItems(rootFolderPath, 0, null, rootFolderType, allNavigationItems, hierarchies);
            
            return allNavigationItems;
        }

        // ReSharper disable once CyclomaticComplexity
        private static void LoadItems(string parentPath, int currentDepth, INavigationFolderObjectInfo parentFolder, NavigationRootFolderType rootFolderType, Dictionary<Guid, UniqueObjectInfoBase> allNavigationItems, IList<Hierarchy> hierarchies)
        {
            // With the folder guards below, a folder is only loaded when its children stay within
            // the limit. This check therefore returns false only when a depth above the limit is
            // requested directly.
            if (!CanLoad(currentDepth, rootFolderType))
            {
                return;
            }

            foreach (var hierarchy in hierarchies)
            {
                // This local copy is incremented for the recursive call so that sibling objects
                // keep the original depth.
                var objectCurrentDepth = currentDepth;
                // Directories are resolved under parentPath, and the recursion passes parentPath
                // unchanged. Children are therefore expected as sibling directories under the
                // root, not nested inside their folder's directory.
                var currentDirectoryPath = Path.Combine(parentPath, hierarchy.ObjectId.ToString());
                var metaDataFile = Path.Combine(currentDirectoryPath, DefaultMetaDataFileName);
                // Whether an object is a folder depends only on the presence of Folder.dat. Its
                // Metadata.dat is read either way.
                var isFolder = File.Exists(Path.Combine(currentDirectoryPath, DefaultFolderDatFileName));
                if (isFolder)
                {
                    UniqueObjectInfoBase folder = null;
                    switch (rootFolderType)
                    {
                        // Content folders load only at depth 0, where parentFolder is always null,
                        // so no parent link is made.
                        case NavigationRootFolderType.Content when objectCurrentDepth < ContentFolderMaxDepth:
                            folder = Serializer.DeserializeFromFile<ContentFolderInfo>(metaDataFile);
                            folder.UniqueId = hierarchy.ObjectId;
                            // Dictionary.Add throws ArgumentException if the same id appears twice
                            // in the hierarchy.
                            allNavigationItems.Add(folder.UniqueId, folder);
                            break;
                        case NavigationRootFolderType.Screen when objectCurrentDepth < FolderMaxDepth:
                            var screenFolder = Serializer.DeserializeFromFile<ScreenFolderInfo>(metaDataFile);

                            screenFolder.UniqueId = hierarchy.ObjectId;

                            screenFolder.SetParentFolder(parentFolder);

                            // ReSharper disable once PossibleNullReferenceException
                            parentFolder?.Add(screenFolder);

                            allNavigationItems.Add(screenFolder.UniqueId, screenFolder);

                            // The master screen is synthesized rather than read from disk. It
                            // takes its id from the folder's MasterScreenId and Order 0.
                            var masterScreenInfo = new ScreenInfo
                            {
                                UniqueId = screenFolder.MasterScreenId,
                                Name = MasterScreen,
                                ObjectType = ObjectType.Screen,
                                Order = 0,
                                Parent = screenFolder
                            };

                            screenFolder.Add(masterScreenInfo);

                            // This throws if MasterScreenId collides with an id that is already
                            // loaded.
                            allNavigationItems.Add(masterScreenInfo.UniqueId, masterScreenInfo);

                            folder = screenFolder;
                            break;
                    }

                    // A folder rejected by the depth guard leaves folder null, so its whole
                    // subtree is skipped. Example: a screen folder at depth 2 is not loaded and
                    // neither are its children.
                    if (hierarchy.Children != null && folder != null)
                    {
                        LoadItems(parentPath, ++objectCurrentDepth, (INavigationFolderObjectInfo)folder, rootFolderType, allNavigationItems, hierarchy.Children);
                    }
                }
                else
                {
                    // Non-folder objects are deserialized as ScreenInfo or ContentInfo, chosen
                    // only by the root type.
                    UniqueObjectInfoBase navigationObject = rootFolderType == NavigationRootFolderType.Screen
                                                                ? Serializer.DeserializeFromFile<ScreenInfo>(metaDataFile)
                                                                : Serializer.DeserializeFromFile<ContentInfo>(metaDataFile);

                    navigationObject.UniqueId = hierarchy.ObjectId;
                    navigationObject.SetParentFolder(parentFolder);
                    // ReSharper disable once PossibleNullReferenceException
                    parentFolder?.Add(navigationObject);
                    allNavigationItems.Add(navigationObject.UniqueId, navigationObject);
                }
            }
        }

        /// <summary>
        /// Returns false only when the depth exceeds the maximum for the root type. Equal to the
        /// maximum is still allowed.
        /// </summary>
        private static bool CanLoad(int currentDepth, NavigationRootFolderType rootFolderType)
        {
            switch (rootFolderType)
            {
                case NavigationRootFolderType.Content when currentDepth > ContentFolderMaxDepth:
                case NavigationRootFolderType.Screen when currentDepth > FolderMaxDepth:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The null check runs eagerly here because the iterator method would otherwise defer it
        /// until the first MoveNext.
        /// </summary>
        internal static IEnumerable<UniqueObjectInfoBase> EnumerateAllChildren(this INavigationFolderObjectInfo navigationFolderInfo)
        {
            if (navigationFolderInfo == null)
            {
                throw new ArgumentNullException(nameof(navigationFolderInfo));
            }

            return EnumerateAllChildrenCore(navigationFolderInfo);
        }

        private static IEnumerable<UniqueObjectInfoBase> EnumerateAllChildrenCore(INavigationFolderObjectInfo navigationFolderInfo)
        {
            foreach (var child in navigationFolderInfo.GetChildrenObjects())
            {
                switch (child)
                {
                    // Leaf entries, including the synthesized master screens, are yielded as they
                    // are.
                    case ScreenInfo screenInfo:
                    case ContentInfo contentInfo:
                        yield return child;
                        continue;
                    // The folder itself is yielded before its descendants, giving a depth-first
                    // pre-order.
                    case ScreenFolderInfo childFolder:
                        yield return childFolder;
                        foreach (var item in childFolder.EnumerateAllChildren())
                        {
                            yield return item;
                        }
                        break;
                    // Any other child type throws, but only when enumeration reaches it. Items
                    // before it have already been yielded.
                    default:
                        throw Shared.Exceptions.InvalidOperation("INavigationFolderObjectInfo supports Screen/Content/Folder/MasterScreen child only");
                }
            }
        }
    }
}
