/*
 * Keeps the project's screens, contents, their folders and the folders' master screens in the
 * shared project store, and hands them out as trees of infos rebuilt from the store on every read.
 * Each read goes through BuildInfos, which makes one info per stored object and links it to the
 * folder named by its first parent id, so a returned tree reflects the store at call time and no
 * tree is kept between calls. Writes (add, move, remove, paste, restore) first renumber the
 * affected siblings' Order through Change, then add the new objects with AddRangeAsync. Backups
 * are folders on disk: a Hierarchy.dat listing the written tree, and per item a folder named by
 * its unique id holding its metadata and stored object, which restore and paste read back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Shared.Serialization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// The screens and contents of the open project with their folders: a screen in a folder names the folder as its
    /// first parent, each child has its order in its folder; the explorer reads them as infos of the tree.
    /// </summary>
    public class ScreenDesignService : StoreService, IScreenDesignService
    {
        /// <summary>
        /// The subfolders of a backup folder: Screens when the root is Screens, Contents for every
        /// other root.
        /// </summary>
        private const string ScreensFolderName = "Screens";
        private const string ContentsFolderName = "Contents";
        /// <summary>
        /// Hierarchy.dat at the backup root lists the written trees; in each item's folder,
        /// Metadata.dat holds its info, an empty Folder.dat marks the item as a folder, and
        /// Objects.dat holds its stored object.
        /// </summary>
        private const string HierarchyFileName = "Hierarchy.dat";
        private const string FolderFileName = "Folder.dat";
        private const string MetaDataFileName = "Metadata.dat";
        private const string ObjectsFileName = "Objects.dat";

        /// <summary>
        /// Made once per service instance, so they stay the same across calls on one instance;
        /// top-level items are found by having no parent folder info, not by these ids.
        /// </summary>
        private readonly Guid _screensFolderId = Guid.NewGuid();
        private readonly Guid _contentsFolderId = Guid.NewGuid();

        /// <summary>
        /// Kept to resolve the object factory, the serializer and the event manager when a method
        /// needs them.
        /// </summary>
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ScreenDesignService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider;
        }

        /// <summary>
        /// Counts screens when the root is Screens and contents for any other root, as ItemType
        /// maps it; folders are not counted.
        /// </summary>
        public Task<int> GetTotalCountAsync(NavigationRootFolderType rootFolderType, CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<PropertyObject>(o => o.Type == ItemType(rootFolderType)).Count);

        /// <summary>
        /// Builds the whole tree for one lookup; null when the id is not a screen, content, folder
        /// or master screen.
        /// </summary>
        public UniqueObjectInfoBase GetNavigationObject(Guid uniqueId) =>
            BuildInfos().TryGetValue(uniqueId, out var info) ? info : null;

        public IDictionary<Guid, UniqueObjectInfoBase> GetNavigationObjects(IEnumerable<Guid> uniqueIds)
        {
            var infos = BuildInfos();
            // Distinct keeps ToDictionary from throwing on a repeated id; ids not in the tree are
            // dropped without error.
            return uniqueIds.Distinct().Where(infos.ContainsKey).ToDictionary(id => id, id => infos[id]);
        }

        public IDictionary<int, UniqueObjectInfoBase> GetNavigationObjectByIds(IEnumerable<int> ids, NavigationRootFolderType rootFolderType)
        {
            var wanted = new HashSet<int>(ids);
            var itemType = ItemType(rootFolderType);
            // Keyed by the item's number, not its unique id, so two items of the kind with the
            // same number would make ToDictionary throw.
            return BuildInfos().Values.Where(i => i.ObjectType == itemType && wanted.Contains(i.Id)).ToDictionary(i => i.Id);
        }

        public HashSet<long> GetExistingNavigationObjectIds(NavigationRootFolderType rootFolderType)
        {
            var itemType = ItemType(rootFolderType);
            // The numbers in use for the root's item kind, which AddWithOverwriteAsync grows as it
            // hands out numbers to pasted items.
            return new HashSet<long>(Select<PropertyObject>(o => o.Type == itemType).Select(o => o.Id));
        }

        public Task MoveContentItemAsync(Guid sourceId, Guid? targetId, bool isMoveAfterTarget, int order, CancellationToken cancellationToken = default)
        {
            // Single throws unless exactly one content has the id.
            var source = Select<Content>(c => c.UniqueId == sourceId).Single();
            // Siblings are the contents with the same first parent id; top-level contents all
            // yield Guid.Empty there, so they count as one folder. Content folders are not
            // renumbered here.
            var siblings = Select<Content>(c => c.ParentIds.FirstOrDefault() == source.ParentIds.FirstOrDefault())
                .OrderBy(c => c.Order).ToList();
            // Taking the source out first makes the insert index a position among the others.
            siblings.Remove(source);
            int index;
            if (order != -1)
            {
                // order is 1-based and clamped: with four other siblings, order 0 gives index 0
                // and order 9 gives index 4, the end.
                index = Math.Min(Math.Max(order - 1, 0), siblings.Count);
            }
            else
            {
                var target = siblings.FindIndex(c => c.UniqueId == targetId);
                // A target not among the siblings (null, or in another folder) puts the source
                // first; otherwise it goes before the target, or after it when isMoveAfterTarget.
                index = target < 0 ? 0 : isMoveAfterTarget ? target + 1 : target;
            }

            siblings.Insert(index, source);
            // Orders become list positions from 1, and only contents whose order changes are
            // written; moving the last of orders 1,2,3 to the front rewrites all three.
            return Change(siblings.Where((c, i) => c.Order != i + 1).ToList(), ChangeType.Update, (objects, content) =>
            {
                content.Order = siblings.IndexOf(content) + 1;
                return content;
            }, content => new[] { nameof(Content.Order) });
        }

        /// <summary>Beside each item's metadata, the project's object of the item (a screen or content with its objects, a folder, a folder's master screen) is written, for <see cref="RestoreDataFromBackUpAsync"/>.</summary>
        public async Task TakeBackUpAsync(ICollection<Guid> ids, string backUpFolderPath, NavigationRootFolderType rootFolderType, bool includeChildren, CancellationToken cancellationToken = default)
        {
            // The tree is built once, before any file is written.
            var infos = BuildInfos();
            var rootPath = Path.Combine(backUpFolderPath, rootFolderType == NavigationRootFolderType.Screens ? ScreensFolderName : ContentsFolderName);
            Directory.CreateDirectory(rootPath);
            // Ids not in the tree are skipped; each written info returns its Hierarchy node for
            // the listing.
            var hierarchies = ids.Where(infos.ContainsKey).Select(id => WriteBackUp(infos[id], rootPath, includeChildren)).ToList();
            // The listing is written before the objects, from the metadata pass alone.
            Serializer.SerializeToFile(hierarchies, Path.Combine(rootPath, HierarchyFileName));
            var serializer = _domainServiceProvider.GetService<Serialization.IPropertyObjectSerializer>();
            // Walks every written node, so children are included only when includeChildren was
            // set.
            foreach (var id in hierarchies.SelectMany(EnumerateIds))
            {
                var item = Select<PropertyObject>(o => o.UniqueId == id).FirstOrDefault();
                // A folder's master screen, left out of the listing by WriteBackUp, is stored
                // beside it in its own folder named by the master screen's id.
                var itemIds = item is ScreenFolder folder ? new[] { id, folder.MasterScreenId } : new[] { id };
                // Ids whose object is not in the store are skipped without a file.
                foreach (var stored in itemIds.Select(i => Select<PropertyObject>(o => o.UniqueId == i).FirstOrDefault()).Where(o => o != null))
                {
                    var folderPath = Path.Combine(rootPath, stored.UniqueId.ToString());
                    Directory.CreateDirectory(folderPath);
                    // Each Objects.dat holds the single object it was written for.
                    await serializer.SerializeAllAsync(new[] { stored }, Path.Combine(folderPath, ObjectsFileName)).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Puts back the screens, contents and folders of a backup (with all in a folder) below their parents, the key of
        /// each (<see cref="Guid.Empty"/> for the root): each as the backup holds its object, else as its info names it.
        /// </summary>
        public async Task RestoreDataFromBackUpAsync(IReadOnlyDictionary<Guid, IReadOnlyCollection<UniqueObjectInfoBase>> itemsToAdd, NavigationRootFolderType rootFolderType, string backUpFolderPath, CancellationToken cancellationToken = default)
        {
            // Same root-path rule as TakeBackUpAsync, so a backup is read from where it was
            // written.
            var rootPath = Path.Combine(backUpFolderPath, rootFolderType == NavigationRootFolderType.Screens ? ScreensFolderName : ContentsFolderName);
            var serializer = _domainServiceProvider.GetService<Serialization.IPropertyObjectSerializer>();
            var restored = new List<PropertyObject>();
            // Every parent key's items are restored below that parent, folders with all their
            // children, into one list.
            foreach (var parent in itemsToAdd)
            {
                foreach (var info in parent.Value)
                {
                    await RestoreAsync(info, parent.Key, rootPath, serializer, restored).ConfigureAwait(false);
                }
            }

            // All restored objects are added in one call, after every file is read, so a folder
            // and its children are added together.
            await AddRangeAsync(restored, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
        }

        private async Task RestoreAsync(UniqueObjectInfoBase info, Guid parentId, string rootPath, Serialization.IPropertyObjectSerializer serializer, IList<PropertyObject> restored)
        {
            var objectsPath = Path.Combine(rootPath, info.UniqueId.ToString(), ObjectsFileName);
            PropertyObject item = null;
            if (File.Exists(objectsPath))
            {
                // If the file holds more than one object, the last one read is used.
                await foreach (var stored in serializer.DeserializeAllNonBlockingAsync<PropertyObject>(objectsPath).ConfigureAwait(false))
                {
                    item = stored;
                }
            }

            // Without a stored object the item is rebuilt from its info alone, with no root
            // container.
            item ??= CreateItem(info);
            // The item keeps the info's unique id so that its children, restored below with this
            // id as parent, point at it.
            item.UniqueId = info.UniqueId;
            // Guid.Empty means top level and is stored as no parent, as BuildInfos and the sibling
            // queries read it.
            item.ParentIds = parentId == Guid.Empty ? new List<Guid>() : new List<Guid> { parentId };
            restored.Add(item);
            // A folder's children, its master screen among them as BuildInfos lists it, are
            // restored recursively below it.
            if (info is INavigationFolderObjectInfo folder)
            {
                // The children are copied to a list before the awaits of the loop.
                foreach (var child in folder.GetChildrenObjects().ToList())
                {
                    await RestoreAsync(child, info.UniqueId, rootPath, serializer, restored).ConfigureAwait(false);
                }
            }
        }

        /// <summary>The object of an item the backup holds only the info of.</summary>
        private static PropertyObject CreateItem(UniqueObjectInfoBase info) => info switch
        {
            ScreenInfo screen => new Screen { Name = screen.Name, Id = screen.Id, LayoutType = screen.LayoutType, Order = screen.Order },
            ContentInfo content => new Content { Name = content.Name, Id = content.Id, LayoutType = content.LayoutType, Order = content.Order },
            ScreenFolderInfo folder => new ScreenFolder { Name = folder.Name, Id = folder.Id, MasterScreenId = folder.MasterScreenId, InitialScreenId = folder.InitialScreenId, NavigationType = folder.NavigationType, Order = folder.Order },
            _ => new ContentFolder { Name = info.Name, Id = info.Id, Order = info.Order }
        };

        /// <summary>
        /// Depth-first, each node's id before those of its children; null children count as none.
        /// </summary>
        private static IEnumerable<Guid> EnumerateIds(Hierarchy hierarchy) =>
            new[] { hierarchy.ObjectId }.Concat((hierarchy.Children ?? new List<Hierarchy>()).SelectMany(EnumerateIds));

        public async Task<ScreenDesignHierarchyInfo> GetScreenDesignHierarchyInfoAsync(CancellationToken cancellationToken = default)
        {
            // The tree is built here for the contents and again inside GetScreensFolderAsync for
            // the screens.
            var infos = BuildInfos().Values.ToList();
            var contents = new ContentsFolderInfo { UniqueId = _contentsFolderId };
            // Top-level contents and content folders are those without a parent folder info, in
            // their order.
            foreach (var info in infos.Where(i => i.GetParentFolder() == null && (i is ContentInfo || i is ContentFolderInfo)).OrderBy(i => i.Order))
            {
                contents.Children.Add(info);
            }

            return new ScreenDesignHierarchyInfo
            {
                ScreensFolderInfo = await GetScreensFolderAsync(cancellationToken).ConfigureAwait(false),
                ContentsFolderInfo = contents
            };
        }

        public Task<ScreensFolderInfo> GetScreensFolderAsync(CancellationToken cancellationToken = default)
        {
            // The root's id is the instance's screens id, the same on every call.
            var screens = new ScreensFolderInfo { UniqueId = _screensFolderId };
            // Top-level screens and screen folders, in their order; master screens are always
            // below a folder when made by this service.
            foreach (var info in BuildInfos().Values.Where(i => i.GetParentFolder() == null && (i is ScreenInfo || i is ScreenFolderInfo)).OrderBy(i => i.Order))
            {
                screens.Children.Add(info);
            }

            return Task.FromResult(screens);
        }

        /// <summary>
        /// The new item is named after its kind and number ("Screen3"), and holds as its first child its root container, the
        /// graphic object of its layout (named after it, "Canvas"), into which the editor places its objects; the items at and
        /// after its order in the folder move one down.
        /// </summary>
        public async Task<IList<UniqueObjectInfoBase>> AddNavigationScreenItemAsync(ObjectType objectType, LayoutType layoutType, int id, int order, Guid? parentId, CancellationToken cancellationToken = default)
        {
            // Content 3 is named "Content3"; every other kind is made a screen, named "Screen3".
            // Invariant culture keeps the digits independent of the locale.
            var name = (objectType == ObjectType.Content ? "Content" : "Screen") + id.ToString(CultureInfo.InvariantCulture);
            PropertyObject item = objectType == ObjectType.Content
                ? new Content { Name = name, Id = id, LayoutType = layoutType, Order = order }
                : (PropertyObject)new Screen { Name = name, Id = id, LayoutType = layoutType, Order = order };
            // The root container is attached before the item is stored, so it is stored with it.
            AddRootContainer(item, layoutType);
            // No parent means top level.
            if (parentId.HasValue)
            {
                item.ParentIds.Add(parentId.Value);
            }

            // Only items of the new item's own kind in the same folder at or after its order
            // shift; folders keep their order. With screens at 1..4 and order 2, the old 2, 3 and
            // 4 become 3, 4 and 5.
            var following = Select<PropertyObject>(o => o.Type == item.Type && o.ParentIds.FirstOrDefault() == item.ParentIds.FirstOrDefault())
                .Where(o => GetOrder(o) >= order).ToList();
            // Shifting before the add keeps the new item out of the shifted set.
            await Change(following, ChangeType.Update, (objects, sibling) =>
            {
                SetOrder(sibling, GetOrder(sibling) + 1);
                return sibling;
            }, sibling => new[] { nameof(Screen.Order) }).ConfigureAwait(false);
            await AddRangeAsync(new[] { item }, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            // The info is read from a tree rebuilt after the add, so it carries its folder and
            // order.
            return new List<UniqueObjectInfoBase> { GetNavigationObject(item.UniqueId) };
        }

        /// <summary>Gives <paramref name="item"/> as its first child its root container, the graphic object of <paramref name="layoutType"/> (named after it).</summary>
        private void AddRootContainer(PropertyObject item, LayoutType layoutType)
        {
            // The factory makes a graphic object whose sub type is the layout's name, such as
            // Canvas.
            var root = _domainServiceProvider.GetService<IPropertyObjectFactory>().CreatePropertyObject<GraphicObject>(ObjectType.GraphicObject, layoutType.ToString());
            // The container is named after its sub type, so a Canvas layout gives a container
            // named Canvas.
            root.Name = root.SubType;
            // Both directions of the link are set: the container knows its parent and the item
            // lists it first among its children.
            root.Parent = item;
            item.Children.Add(root);
        }

        /// <summary>The editors of the removed screens and contents are told that their screen expired.</summary>
        public async Task<ChangeInfoCollection> RemoveNavigationItemsAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            // The set drops repeated ids.
            var removed = new HashSet<Guid>(ids);
            // Adds the items whose parent ids name a removed id, such as a removed folder's
            // screens and master screen.
            var below = Select<PropertyObject>(o => o.ParentIds.Any(id => removed.Contains(id))).Select(o => o.UniqueId);
            // Distinct, since an item can be both asked for and below a removed one.
            var changes = await DeleteRangeAsync(removed.Concat(below).Distinct().ToList(), cancellationToken).ConfigureAwait(false);
            var eventManager = _domainServiceProvider.GetService<IEventManager>();
            // Only removed screens and contents publish the event; folders and master screens do
            // not.
            foreach (var change in changes.Where(c => c.ObjectType == ObjectType.Screen || c.ObjectType == ObjectType.Content))
            {
                // With no event manager registered, nothing is published and the removal still
                // stands.
                eventManager?.Publish(new CacheEntryExpiredEvent(change.ObjectId));
            }

            return changes;
        }

        /// <summary>The project keeps the objects of its screens beside the others, so a patch finds its object by its id alone.</summary>
        public Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, ObjectType objectType, Guid? screenId, CancellationToken cancellationToken = default) where T : class =>
            ApplyPatchesAsync(patches, cancellationToken);

        /// <summary>
        /// A single Replace patch on the property's full name, applied through the same patching as
        /// other edits.
        /// </summary>
        public Task<ChangeInfoCollection> SetOrRemoveBindingAsync(Guid objectId, string propertyFullName, object value, CancellationToken cancellationToken = default) =>
            ApplyPatchesAsync(new List<IPatch<PropertyObject>> { new Patch<PropertyObject>(objectId).Replace(propertyFullName, value) }, cancellationToken);

        /// <summary>
        /// Searches every stored object's whole subtree for the kind and id; null when none
        /// matches.
        /// </summary>
        public Task<PropertyObject> GetPropertyObjectAsync(Guid uniqueId, ObjectType objectType, CancellationToken cancellationToken = default) =>
            Task.FromResult(FindObjects(new HashSet<Guid> { uniqueId }, objectType).FirstOrDefault());

        /// <summary>
        /// The matches are gathered into a list first and then handed out as an async sequence.
        /// </summary>
        public IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(ICollection<Guid> uniqueIds, ObjectType objectType, CancellationToken cancellationToken = default) =>
            FindObjects(new HashSet<Guid>(uniqueIds), objectType).ToAsyncEnumerable();

        /// <summary>
        /// Only a screen, content or master screen with the id; null for any other kind.
        /// </summary>
        public Task<PropertyObject> GetScreenAsync(Guid screenId, CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<PropertyObject>(o => o.UniqueId == screenId && (o is Screen || o is Content || o is MasterScreen)).FirstOrDefault());

        /// <summary>
        /// The first stored object of the keypad type, or null.
        /// </summary>
        public Task<PropertyObject> GetSystemKeypadAsync(ObjectType keypadType, CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<PropertyObject>(o => o.Type == keypadType).FirstOrDefault());

        /// <summary>
        /// All contents at any depth, not only the top ones.
        /// </summary>
        public IList<ContentInfo> GetAllContentInfo() => BuildInfos().Values.OfType<ContentInfo>().ToList();

        public int GetNavigationObjectIndexByUniqueId(Guid uniqueId)
        {
            var infos = BuildInfos();
            if (!infos.TryGetValue(uniqueId, out var info))
            {
                // -1 for an id not in the tree.
                return -1;
            }

            var parentId = info.GetParentFolder()?.UniqueId;
            // Contents and content folders are placed among their own kinds, everything else among
            // screens and screen folders.
            var rootKinds = info is ContentInfo || info is ContentFolderInfo
                ? new[] { ObjectType.Content, ObjectType.ContentFolder }
                : new[] { ObjectType.Screen, ObjectType.ScreenFolder };
            // The 0-based place among the siblings of the same folder in their order; a master
            // screen, whose info kind is MasterScreen and not among the screen kinds, is not in
            // the list and gets -1.
            return infos.Values.Where(i => i.GetParentFolder()?.UniqueId == parentId && rootKinds.Contains(i.ObjectType))
                .OrderBy(i => i.Order).ToList().IndexOf(info);
        }

        /// <summary>
        /// The folder is named after its number ("Folder2", one above the highest of the screen folders); the items at and after its order in the parent
        /// move one down. Its master screen holds as its first child its root container, of the master screens' layout (<see cref="LayoutType.MasterGrid"/>).
        /// </summary>
        public async Task<IList<UniqueObjectInfoBase>> AddNavigationFolderAsync(NavigationType navigationType, int order, Guid? parentId, CancellationToken cancellationToken = default)
        {
            // The master screen's type follows the folder's navigation type.
            var masterScreen = new MasterScreen { UniqueId = Guid.NewGuid(), Name = "MasterScreen", MasterScreenType = navigationType };
            // The master screen gets its root container before it is stored.
            AddRootContainer(masterScreen, LayoutType.MasterGrid);
            // Unique ids are made here so the folder can point at its master screen before either
            // is stored.
            var folder = new ScreenFolder { UniqueId = Guid.NewGuid(), NavigationType = navigationType, Order = order, MasterScreenId = masterScreen.UniqueId };
            // One above the highest screen folder number: numbers 1 and 4 give 5, no folders give
            // 1.
            folder.Id = Select<ScreenFolder>(null).Select(f => f.Id).DefaultIfEmpty(0).Max() + 1;
            folder.Name = "Folder" + folder.Id.ToString(CultureInfo.InvariantCulture);
            // The master screen lives below its folder.
            masterScreen.ParentIds.Add(folder.UniqueId);
            if (parentId.HasValue)
            {
                folder.ParentIds.Add(parentId.Value);
            }

            // Screens and screen folders at or after the order move one down before the folder is
            // added.
            await AddFolderAsync(folder, new[] { ObjectType.Screen, ObjectType.ScreenFolder }, cancellationToken).ConfigureAwait(false);
            // The master screen is added after its folder.
            await AddRangeAsync(new[] { masterScreen }, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            return new List<UniqueObjectInfoBase> { GetNavigationObject(folder.UniqueId) };
        }

        /// <summary>The folder is named after its number ("Folder2", one above the highest of the content folders); the items at and after its order move one down.</summary>
        public async Task<IList<UniqueObjectInfoBase>> AddContentFolderAsync(int order, CancellationToken cancellationToken = default)
        {
            // No parent is set: content folders made here are always top level.
            var folder = new ContentFolder { Order = order };
            // Numbered from content folders only, independent of the screen folders.
            folder.Id = Select<ContentFolder>(null).Select(f => f.Id).DefaultIfEmpty(0).Max() + 1;
            folder.Name = "Folder" + folder.Id.ToString(CultureInfo.InvariantCulture);
            await AddFolderAsync(folder, new[] { ObjectType.Content, ObjectType.ContentFolder }, cancellationToken).ConfigureAwait(false);
            return new List<UniqueObjectInfoBase> { GetNavigationObject(folder.UniqueId) };
        }

        /// <summary>The items left behind in the source's old folder and those of its new folder are numbered anew from 1.</summary>
        public Task MoveScreenNavigationItemAsync(Guid sourceId, Guid? targetId, int order, CancellationToken cancellationToken = default)
        {
            // Single throws unless exactly one object has the id.
            var source = Select<PropertyObject>(o => o.UniqueId == sourceId).Single();
            // A missing target counts as no target.
            var target = targetId.HasValue ? Select<PropertyObject>(o => o.UniqueId == targetId.Value).FirstOrDefault() : null;
            var oldParentId = source.ParentIds.FirstOrDefault();
            // The new folder is the target's folder, or the top when there is no target, so moving
            // into a folder needs a target inside it.
            var parentId = target?.ParentIds.FirstOrDefault() ?? Guid.Empty;
            // The source is left out so it is not counted twice; only screens and screen folders
            // are numbered, not master screens.
            List<PropertyObject> Children(Guid folderId) =>
                Select<PropertyObject>(o => (o is Screen || o is ScreenFolder) && o.UniqueId != sourceId && o.ParentIds.FirstOrDefault() == folderId)
                    .OrderBy(GetOrder).ToList();
            var siblings = Children(parentId);
            // order is 1-based and clamped as in MoveContentItemAsync; otherwise the source goes
            // right after the target, or first when there is none. Target at index 1 gives index
            // 2, order 3.
            var index = order != -1 ? Math.Min(Math.Max(order - 1, 0), siblings.Count) : target == null ? 0 : siblings.IndexOf(target) + 1;
            siblings.Insert(index, source);
            // The old folder is renumbered only when the source leaves it.
            var left = oldParentId == parentId ? new List<PropertyObject>() : Children(oldParentId);
            // Every sibling of both folders is written, whether or not its order changed.
            return Change(siblings.Concat(left).ToList(), ChangeType.Update, (objects, item) =>
            {
                if (item == source)
                {
                    // The new parent is set before the order, so the check below places the source
                    // among the new siblings.
                    item.ParentIds = parentId == Guid.Empty ? new List<Guid>() : new List<Guid> { parentId };
                }

                // Items of the new folder take their place in siblings, those left behind their
                // place in left, both from 1.
                SetOrder(item, (item.ParentIds.FirstOrDefault() == parentId ? siblings.IndexOf(item) : left.IndexOf(item)) + 1);
                return item;
            }, item => new[] { nameof(Screen.Order), nameof(PropertyObject.ParentIds) });
        }

        public async Task RemoveItemsWithReplaceAsync(IDictionary<Guid, UniqueObjectInfoBase> itemsToReplaceBy, NavigationRootFolderType rootFolderType, string backUpFolderPath, CancellationToken cancellationToken = default)
        {
            // Removes the items and their direct children before anything is restored.
            await RemoveNavigationItemsAsync(itemsToReplaceBy.Keys.ToList(), cancellationToken).ConfigureAwait(false);
            // A null value means removal with no replacement; Distinct drops repeats of the same
            // info.
            var replacements = itemsToReplaceBy.Values.Where(info => info != null).Distinct().ToList();
            // Nothing is restored without replacements or a backup folder.
            if (replacements.Count == 0 || backUpFolderPath == null)
            {
                return;
            }

            // A folder is put back with all in it, so an item whose folder is put back too is left to it.
            bool IsInReplacedFolder(UniqueObjectInfoBase info)
            {
                // Walks up the folder chain as far as each folder can be read as an info.
                for (var folder = info.GetParentFolder(); folder != null; folder = (folder as UniqueObjectInfoBase)?.GetParentFolder())
                {
                    if (replacements.Any(r => r.UniqueId == folder.UniqueId))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Replacements are grouped by their folder's id, Guid.Empty for the top, as
            // RestoreDataFromBackUpAsync takes them.
            var byParent = replacements.Where(info => !IsInReplacedFolder(info))
                .GroupBy(info => info.GetParentFolder()?.UniqueId ?? Guid.Empty)
                .ToDictionary(g => g.Key, g => (IReadOnlyCollection<UniqueObjectInfoBase>)g.ToList());
            await RestoreDataFromBackUpAsync(byParent, rootFolderType, backUpFolderPath, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The pasted objects are new objects (new unique ids, a folder with a new master screen); a pasted screen (content) keeps
        /// its number unless another of the root has it after the replaced ones are gone, then it takes the next free one; a
        /// folder keeps its number, or takes the next folder number when it has none. The items at and after <paramref name="startingOrder"/> in the folder move down.
        /// The copy holds the screens' objects, not their script blocks (the script service keeps those by screen), so
        /// <paramref name="removeScriptModeErrorBlocks"/> finds no block to leave out here.
        /// </summary>
        public async Task<IList<UniqueObjectInfoBase>> AddWithOverwriteAsync(ICollection<UniqueObjectInfoBase> objectsInfo, Guid? destinationParentId, int startingOrder, NavigationRootFolderType rootFolderType, string copyBackUpDirectory, bool removeScriptModeErrorBlocks, CancellationToken cancellationToken = default)
        {
            // Same root-path rule as the backup, so the copy is read from where it was written.
            var rootPath = Path.Combine(copyBackUpDirectory, rootFolderType == NavigationRootFolderType.Screens ? ScreensFolderName : ContentsFolderName);
            var serializer = _domainServiceProvider.GetService<Serialization.IPropertyObjectSerializer>();
            var itemType = ItemType(rootFolderType);
            // The pasted numbers of the root's item kind; 0 means the item has no number.
            var pastedNumbers = new HashSet<long>(objectsInfo.Where(i => i.ObjectType == itemType && i.Id != 0).Select(i => (long)i.Id));
            // Existing items with a pasted number are replaced: pasting Screen3 into a project
            // that has Screen3 removes the old one.
            var replaced = Select<PropertyObject>(o => o.Type == itemType).Where(o => pastedNumbers.Contains(o.Id)).Select(o => o.UniqueId).ToList();
            if (replaced.Count > 0)
            {
                await RemoveNavigationItemsAsync(replaced, cancellationToken).ConfigureAwait(false);
            }

            // Read after the removal, so the replaced numbers are free again.
            var usedNumbers = GetExistingNavigationObjectIds(rootFolderType);
            var folderKind = rootFolderType == NavigationRootFolderType.Screens ? ObjectType.ScreenFolder : ObjectType.ContentFolder;
            // The highest folder number of the root's folder kind, 0 when none, counted up for
            // each pasted folder without one.
            var folderNumber = Select<PropertyObject>(o => o.Type == folderKind).Select(o => o.Id).DefaultIfEmpty(0).Max();
            var parentId = destinationParentId ?? Guid.Empty;
            // The tops are the pasted items whose folder is not pasted too; only they go straight
            // into the destination.
            var tops = objectsInfo.Where(i => i.GetParentFolder() == null || objectsInfo.All(o => o.UniqueId != i.GetParentFolder().UniqueId)).ToList();
            // Items and folders of the destination at or after startingOrder move down by the
            // number of tops: two tops at order 3 move the old 3 and 4 to 5 and 6.
            var following = Select<PropertyObject>(o => (o.ParentIds.FirstOrDefault() == parentId) && (o.Type == itemType || o.Type == folderKind))
                .Where(o => GetOrder(o) >= startingOrder).ToList();
            await Change(following, ChangeType.Update, (objects, sibling) =>
            {
                SetOrder(sibling, GetOrder(sibling) + tops.Count);
                return sibling;
            }, sibling => new[] { nameof(Screen.Order) }).ConfigureAwait(false);

            var pasted = new List<PropertyObject>();
            // Pastes one item and, for a folder, its children below it, collecting every new
            // object into pasted.
            async Task PasteAsync(UniqueObjectInfoBase info, Guid parent, int order)
            {
                // The backed-up object with fresh unique ids, else one rebuilt from the info with
                // a new unique id.
                var item = await ReadCopyAsync(info.UniqueId, rootPath, serializer).ConfigureAwait(false);
                if (item == null)
                {
                    item = CreateItem(info);
                    item.UniqueId = Guid.NewGuid();
                }

                // Guid.Empty means top level, stored as no parent.
                item.ParentIds = parent == Guid.Empty ? new List<Guid>() : new List<Guid> { parent };
                SetOrder(item, order);
                if (item.Type == itemType)
                {
                    // Add is false for a number in use, which then gives one above the highest:
                    // with 1, 2, 3 in use, pasting 2 gives 4 and pasting 7 keeps 7.
                    item.Id = info.Id != 0 && usedNumbers.Add(info.Id) ? info.Id : usedNumbers.DefaultIfEmpty(0).Max() + 1;
                    // Records the fallback number so the next pasted item does not take it.
                    usedNumbers.Add(item.Id);
                }
                else
                {
                    // A folder keeps its number; one without a number takes the next folder
                    // number.
                    item.Id = info.Id != 0 ? info.Id : ++folderNumber;
                }

                pasted.Add(item);
                // The copied folder still names the master screen of the copy, whose id the
                // children filter below needs.
                var copiedMasterScreenId = (item as ScreenFolder)?.MasterScreenId;
                if (item is ScreenFolder folder)
                {
                    // The copy's master screen, with fresh unique ids, when the backup holds it.
                    var masterScreen = await ReadCopyAsync(folder.MasterScreenId, rootPath, serializer).ConfigureAwait(false);
                    if (masterScreen == null)
                    {
                        // Otherwise a new master screen with its own root container.
                        masterScreen = new MasterScreen { UniqueId = Guid.NewGuid(), Name = "MasterScreen" };
                        AddRootContainer(masterScreen, LayoutType.MasterGrid);
                    }

                    // The master screen is linked to the new folder in both directions.
                    masterScreen.ParentIds = new List<Guid> { folder.UniqueId };
                    folder.MasterScreenId = masterScreen.UniqueId;
                    pasted.Add(masterScreen);
                }

                if (info is INavigationFolderObjectInfo folderInfo)
                {
                    // The folder's master screen came with the folder; the copy may list it among the children too.
                    var children = folderInfo.GetChildrenObjects().Concat(objectsInfo.Where(o => o.GetParentFolder()?.UniqueId == info.UniqueId))
                        .Where(c => c.UniqueId != copiedMasterScreenId)
                        .GroupBy(c => c.UniqueId).Select(g => g.First()).OrderBy(c => c.Order).ToList();
                    // Children are taken from the folder info and from the pasted infos naming it,
                    // once each, and numbered 1, 2, 3 in their order.
                    for (var i = 0; i < children.Count; i++)
                    {
                        await PasteAsync(children[i], item.UniqueId, i + 1).ConfigureAwait(false);
                    }
                }
            }

            // The tops take startingOrder, startingOrder + 1 and so on, the places freed above.
            for (var i = 0; i < tops.Count; i++)
            {
                await PasteAsync(tops[i], parentId, startingOrder + i).ConfigureAwait(false);
            }

            // All pasted objects are added in one call.
            await AddRangeAsync(pasted, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            var infos = BuildInfos();
            // Returns the infos of the pasted objects, master screens included, in paste order.
            return pasted.Where(o => infos.ContainsKey(o.UniqueId)).Select(o => infos[o.UniqueId]).ToList();
        }

        /// <summary>The object a backup holds for the id, with new unique ids for it and all below it; null when the backup holds none.</summary>
        private static async Task<PropertyObject> ReadCopyAsync(Guid id, string rootPath, Serialization.IPropertyObjectSerializer serializer)
        {
            // The backup folder of the id, as TakeBackUpAsync writes it.
            var objectsPath = Path.Combine(rootPath, id.ToString(), ObjectsFileName);
            PropertyObject item = null;
            if (File.Exists(objectsPath))
            {
                await foreach (var stored in serializer.DeserializeAllNonBlockingAsync<PropertyObject>(objectsPath).ConfigureAwait(false))
                {
                    // If the file holds more than one object, the last one read is used.
                    item = stored;
                }
            }

            // Every object in the copied subtree gets a fresh unique id so the paste does not
            // collide with the original; properties holding other objects' ids, such as a folder's
            // master screen id, keep their old values.
            foreach (var propertyObject in item?.EnumerateSelfAndAllChildren() ?? Enumerable.Empty<PropertyObject>())
            {
                propertyObject.UniqueId = Guid.NewGuid();
            }

            return item;
        }

        /// <summary>Adds the folder after moving its siblings (of the kinds) at and after its order one down.</summary>
        private async Task AddFolderAsync(PropertyObject folder, ObjectType[] siblingKinds, CancellationToken cancellationToken)
        {
            // The folder's own order is where it goes; its siblings at or after it move.
            var order = GetOrder(folder);
            // Siblings are the given kinds with the same first parent id, Guid.Empty for the top.
            var following = Select<PropertyObject>(o => siblingKinds.Contains(o.Type) && o.ParentIds.FirstOrDefault() == folder.ParentIds.FirstOrDefault())
                .Where(o => GetOrder(o) >= order).ToList();
            await Change(following, ChangeType.Update, (objects, sibling) =>
            {
                SetOrder(sibling, GetOrder(sibling) + 1);
                return sibling;
            }, sibling => new[] { nameof(Screen.Order) }).ConfigureAwait(false);
            // The folder is added after the shift, so it is not shifted itself.
            await AddRangeAsync(new[] { folder }, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>The objects of kind <paramref name="objectType"/> with the ids, in the project or on its screens and contents.</summary>
        private IEnumerable<PropertyObject> FindObjects(ISet<Guid> uniqueIds, ObjectType objectType) =>
            Select<PropertyObject>(null).SelectMany(o => o.EnumerateSelfAndAllChildren())
                .Where(o => o.Type == objectType && uniqueIds.Contains(o.UniqueId)).ToList();

        /// <summary>
        /// Every root other than Screens maps to Content.
        /// </summary>
        private static ObjectType ItemType(NavigationRootFolderType rootFolderType) =>
            rootFolderType == NavigationRootFolderType.Screens ? ObjectType.Screen : ObjectType.Content;

        /// <summary>
        /// Kinds without an order, master screens among them, read as 0.
        /// </summary>
        private static int GetOrder(PropertyObject item) => item switch
        {
            Screen screen => screen.Order,
            Content content => content.Order,
            ScreenFolder folder => folder.Order,
            ContentFolder folder => folder.Order,
            _ => 0
        };

        /// <summary>
        /// Kinds without an order are left unchanged.
        /// </summary>
        private static void SetOrder(PropertyObject item, int order)
        {
            switch (item)
            {
                case Screen screen:
                    screen.Order = order;
                    break;
                case Content content:
                    content.Order = order;
                    break;
                case ScreenFolder folder:
                    folder.Order = order;
                    break;
                case ContentFolder folder:
                    folder.Order = order;
                    break;
            }
        }

        /// <summary>The infos of all screens, contents and folders by id, each in its folder (folder children in their order, a screen folder's master screen first).</summary>
        private Dictionary<Guid, UniqueObjectInfoBase> BuildInfos()
        {
            // The five kinds that make up the trees; other stored objects are not read.
            var objects = Select<PropertyObject>(o => o is Screen || o is Content || o is ScreenFolder || o is ContentFolder || o is MasterScreen);
            // ToDictionary throws if two objects share a unique id.
            var infos = objects.ToDictionary(o => o.UniqueId, CreateInfo);
            // Sorting by order makes each folder receive its children in order; a master screen,
            // order 0, comes first.
            foreach (var item in objects.OrderBy(GetOrder))
            {
                // An item whose first parent is not a folder info in the tree stays at the top,
                // with no parent folder.
                if (item.ParentIds.Count > 0 && infos.TryGetValue(item.ParentIds[0], out var parent) && parent is INavigationFolderObjectInfo folder)
                {
                    var info = infos[item.UniqueId];
                    // Both links are set: the child names its folder and the folder lists the
                    // child.
                    info.SetParentFolder(folder);
                    folder.Add(info);
                }
            }

            return infos;
        }

        private static UniqueObjectInfoBase CreateInfo(PropertyObject item)
        {
            // A master screen's info is a ScreenInfo told apart by its MasterScreen kind.
            UniqueObjectInfoBase info = item switch
            {
                Screen screen => new ScreenInfo { LayoutType = screen.LayoutType, ObjectType = ObjectType.Screen },
                Content content => new ContentInfo { LayoutType = content.LayoutType, ObjectType = ObjectType.Content },
                ScreenFolder folder => new ScreenFolderInfo { MasterScreenId = folder.MasterScreenId, InitialScreenId = folder.InitialScreenId, NavigationType = folder.NavigationType },
                MasterScreen _ => new ScreenInfo { ObjectType = ObjectType.MasterScreen },
                _ => new ContentFolderInfo()
            };
            info.UniqueId = item.UniqueId;
            // The stored number is narrowed to int for the info.
            info.Id = (int)item.Id;
            info.Name = item.Name;
            // Kinds without an order get 0.
            info.Order = GetOrder(item);
            return info;
        }

        /// <summary>Writes the info (a folder's with its children when asked) as the backup loader reads it: its metadata in a folder named by its id.</summary>
        private static Hierarchy WriteBackUp(UniqueObjectInfoBase info, string rootPath, bool includeChildren)
        {
            // Each item's folder is named by its unique id, where Objects.dat is later written
            // too.
            var folderPath = Path.Combine(rootPath, info.UniqueId.ToString());
            Directory.CreateDirectory(folderPath);
            var metaDataPath = Path.Combine(folderPath, MetaDataFileName);
            // Children start empty, so a screen, a content or a folder written without children
            // has an empty node.
            var hierarchy = new Hierarchy { ObjectId = info.UniqueId, Children = new List<Hierarchy>() };
            switch (info)
            {
                // Screens and contents return here, with no Folder.dat and no children.
                case ScreenInfo screen:
                    Serializer.SerializeToFile(screen, metaDataPath);
                    return hierarchy;
                case ContentInfo content:
                    Serializer.SerializeToFile(content, metaDataPath);
                    return hierarchy;
                case ScreenFolderInfo screenFolder:
                    Serializer.SerializeToFile(screenFolder, metaDataPath);
                    break;
                case ContentFolderInfo contentFolder:
                    Serializer.SerializeToFile(contentFolder, metaDataPath);
                    break;
            }

            // An empty Folder.dat marks the item's folder as that of a folder.
            File.WriteAllText(Path.Combine(folderPath, FolderFileName), string.Empty);
            // Without includeChildren only the folder itself is written.
            if (includeChildren)
            {
                // A folder's master screen is written with the folder; the loader lists it below the folder again.
                hierarchy.Children.AddRange(((INavigationFolderObjectInfo)info).GetChildrenObjects().Where(child => child.ObjectType != ObjectType.MasterScreen)
                    .Select(child => WriteBackUp(child, rootPath, true)));
            }

            // The node for this info, holding its children's nodes when they were written.
            return hierarchy;
        }
    }
}
