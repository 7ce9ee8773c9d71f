using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.ScreenDesign
{
    /// <summary>The screens, contents and their folders of the open project, and the tree they form.</summary>
    public interface IScreenDesignService : IServiceBase
    {
        /// <summary>The number of screens (or contents) under the root.</summary>
        Task<int> GetTotalCountAsync(NavigationRootFolderType rootFolderType, CancellationToken cancellationToken = default);

        /// <summary>The info of one object of the tree; <see langword="null"/> when the tree holds none with the id.</summary>
        UniqueObjectInfoBase GetNavigationObject(Guid uniqueId);

        /// <summary>The infos of the objects of the tree with the ids, by id (ids the tree does not hold are left out).</summary>
        IDictionary<Guid, UniqueObjectInfoBase> GetNavigationObjects(IEnumerable<Guid> uniqueIds);

        /// <summary>Moves a content before or after <paramref name="targetId"/> (first in its folder when null), or to <paramref name="order"/> when it is not -1.</summary>
        Task MoveContentItemAsync(Guid sourceId, Guid? targetId, bool isMoveAfterTarget, int order, CancellationToken cancellationToken = default);

        /// <summary>The infos of the screens (or contents) with the numbers, by number (numbers the root does not hold are left out).</summary>
        IDictionary<int, UniqueObjectInfoBase> GetNavigationObjectByIds(IEnumerable<int> ids, NavigationRootFolderType rootFolderType);

        /// <summary>The panel numbers (ids) of the screens or contents under the root.</summary>
        HashSet<long> GetExistingNavigationObjectIds(NavigationRootFolderType rootFolderType);

        /// <summary>Writes the objects with the ids (and, when asked, all below them) as the tree under the root stores them into <paramref name="backUpFolderPath"/>.</summary>
        Task TakeBackUpAsync(ICollection<Guid> ids, string backUpFolderPath, NavigationRootFolderType rootFolderType, bool includeChildren, CancellationToken cancellationToken = default);

        /// <summary>The trees of screens and contents, each child in its order.</summary>
        Task<ScreenDesignHierarchyInfo> GetScreenDesignHierarchyInfoAsync(CancellationToken cancellationToken = default);

        /// <summary>The root of the screens.</summary>
        Task<ScreensFolderInfo> GetScreensFolderAsync(CancellationToken cancellationToken = default);

        /// <summary>Adds a screen (or content) numbered <paramref name="id"/> at <paramref name="order"/> in the folder <paramref name="parentId"/> (the root when null); returns its info.</summary>
        Task<IList<UniqueObjectInfoBase>> AddNavigationScreenItemAsync(ObjectType objectType, LayoutType layoutType, int id, int order, Guid? parentId, CancellationToken cancellationToken = default);

        /// <summary>Removes the screens, contents and folders with the ids, a folder with all in it.</summary>
        Task<ChangeInfoCollection> RemoveNavigationItemsAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default);

        /// <summary>Applies the patches to the objects of kind <paramref name="objectType"/> (of the screen <paramref name="screenId"/> when they belong to one).</summary>
        Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, ObjectType objectType, Guid? screenId = null, CancellationToken cancellationToken = default) where T : class;

        /// <summary>Sets the property to <paramref name="value"/>: a <see cref="PropertySystem.BindingValue"/> binds it, any other value takes the binding away.</summary>
        Task<ChangeInfoCollection> SetOrRemoveBindingAsync(Guid objectId, string propertyFullName, object value, CancellationToken cancellationToken = default);

        /// <summary>The object of kind <paramref name="objectType"/> with the id, among the screens, contents, folders and the objects on them; null when none is.</summary>
        Task<PropertySystem.PropertyObject> GetPropertyObjectAsync(Guid uniqueId, ObjectType objectType, CancellationToken cancellationToken = default);

        /// <summary>The objects of kind <paramref name="objectType"/> with the ids (ids of no such object are left out).</summary>
        IAsyncEnumerable<PropertySystem.PropertyObject> GetPropertyObjectsAsync(ICollection<Guid> uniqueIds, ObjectType objectType, CancellationToken cancellationToken = default);

        /// <summary>The screen (content or master screen) with the id, with the graphic objects on it; null when the project holds none.</summary>
        Task<PropertySystem.PropertyObject> GetScreenAsync(Guid screenId, CancellationToken cancellationToken = default);

        /// <summary>The project's system keypad of the kind (<see cref="ObjectType.Numpad"/> or <see cref="ObjectType.Stringpad"/>).</summary>
        Task<PropertySystem.PropertyObject> GetSystemKeypadAsync(ObjectType keypadType, CancellationToken cancellationToken = default);

        /// <summary>Puts back the items of a backup <see cref="TakeBackUpAsync"/> wrote below their parents (the keys; <see cref="Guid.Empty"/> for the root).</summary>
        Task RestoreDataFromBackUpAsync(IReadOnlyDictionary<Guid, IReadOnlyCollection<UniqueObjectInfoBase>> itemsToAdd, NavigationRootFolderType rootFolderType, string backUpFolderPath, CancellationToken cancellationToken = default);

        /// <summary>The infos of all contents of the project.</summary>
        IList<ContentInfo> GetAllContentInfo();

        /// <summary>The place (0 first) of the object among the children of its folder (of its root when it is in none); -1 when the tree holds none with the id.</summary>
        int GetNavigationObjectIndexByUniqueId(Guid uniqueId);

        /// <summary>Adds a screen folder navigated as <paramref name="navigationType"/>, with its master screen, at <paramref name="order"/> in the folder <paramref name="parentId"/> (the root when null); returns its info.</summary>
        Task<IList<UniqueObjectInfoBase>> AddNavigationFolderAsync(NavigationType navigationType, int order, Guid? parentId, CancellationToken cancellationToken = default);

        /// <summary>Adds a content folder at <paramref name="order"/> below the root of the contents; returns its info.</summary>
        Task<IList<UniqueObjectInfoBase>> AddContentFolderAsync(int order, CancellationToken cancellationToken = default);

        /// <summary>Moves a screen or screen folder right after <paramref name="targetId"/> in the target's folder (first under the root when null), or to <paramref name="order"/> there when it is not -1.</summary>
        Task MoveScreenNavigationItemAsync(Guid sourceId, Guid? targetId, int order, CancellationToken cancellationToken = default);

        /// <summary>Removes the items of the keys (a folder with all in it); an item given a value is put back as the backup in <paramref name="backUpFolderPath"/> holds that value's item.</summary>
        Task RemoveItemsWithReplaceAsync(IDictionary<Guid, UniqueObjectInfoBase> itemsToReplaceBy, NavigationRootFolderType rootFolderType, string backUpFolderPath, CancellationToken cancellationToken = default);

        /// <summary>Pastes the items of a copy (a backup in <paramref name="copyBackUpDirectory"/>) into the folder <paramref name="destinationParentId"/> (the root when null) from <paramref name="startingOrder"/> on; a pasted screen (content) whose number one of the root has replaces that one. Returns the infos of the pasted items.</summary>
        Task<IList<UniqueObjectInfoBase>> AddWithOverwriteAsync(ICollection<UniqueObjectInfoBase> objectsInfo, Guid? destinationParentId, int startingOrder, NavigationRootFolderType rootFolderType, string copyBackUpDirectory, bool removeScriptModeErrorBlocks, CancellationToken cancellationToken = default);
    }
}
