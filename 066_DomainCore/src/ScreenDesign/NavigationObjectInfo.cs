using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Domain.Core.Common;

namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// What the screen-design tree knows of one object without loading it: its unique id, its number,
    /// its name, its kind and its place among its siblings. Stored as the metadata of the object.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ScreenInfo))]
    [KnownType(typeof(ScreenFolderInfo))]
    [KnownType(typeof(ContentInfo))]
    [KnownType(typeof(ContentFolderInfo))]
    public abstract class UniqueObjectInfoBase
    {
        private INavigationFolderObjectInfo _parentFolder;

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ObjectType ObjectType { get; set; }

        [DataMember]
        public int Order { get; set; }

        /// <summary>The folder that holds the object; <see langword="null"/> at the top of its root.</summary>
        public INavigationFolderObjectInfo GetParentFolder() => _parentFolder;

        public virtual void SetParentFolder(INavigationFolderObjectInfo parentFolder)
        {
            _parentFolder = parentFolder;
        }
    }

    /// <summary>A folder of the screen-design tree: it holds the infos of the objects below it.</summary>
    public interface INavigationFolderObjectInfo
    {
        Guid UniqueId { get; }

        void Add(UniqueObjectInfoBase child);

        IEnumerable<UniqueObjectInfoBase> GetChildrenObjects();
    }

    /// <summary>An object of the tree that has a number the user sees and can change (a screen, a content, a screen folder).</summary>
    public interface IIdSupportedObjectInfo
    {
        int Id { get; set; }
    }

    /// <summary>A screen or a content: an object of the tree that the designer opens in an editor.</summary>
    [DataContract]
    public abstract class ScreenObjectInfoBase : UniqueObjectInfoBase, IIdSupportedObjectInfo
    {
        /// <summary>The screen folder that holds the screen (<see langword="null"/> for a content, which no screen folder holds).</summary>
        public ScreenFolderInfo Parent
        {
            get => GetParentFolder() as ScreenFolderInfo;
            set => SetParentFolder(value);
        }
    }

    /// <summary>A screen (or the master screen of a folder).</summary>
    [DataContract]
    public class ScreenInfo : ScreenObjectInfoBase
    {
        [DataMember]
        public LayoutType LayoutType { get; set; }
    }

    /// <summary>A content: a part of a screen that screens show in their content displays.</summary>
    [DataContract]
    public class ContentInfo : ScreenObjectInfoBase
    {
        [DataMember]
        public LayoutType LayoutType { get; set; }

        /// <summary>The content folder that holds the content.</summary>
        public new ContentFolderInfo Parent
        {
            get => GetParentFolder() as ContentFolderInfo;
            set => SetParentFolder(value);
        }
    }

    /// <summary>A folder of screens: its screens are navigated as <see cref="NavigationType"/> says and share its master screen.</summary>
    [DataContract]
    public class ScreenFolderInfo : UniqueObjectInfoBase, INavigationFolderObjectInfo, IIdSupportedObjectInfo
    {
        public ScreenFolderInfo()
        {
            ObjectType = ObjectType.ScreenFolder;
        }

        [DataMember]
        public Guid MasterScreenId { get; set; }

        /// <summary>The id of the screen shown first; -1 when none is set.</summary>
        [DataMember]
        public int InitialScreenId { get; set; } = -1;

        [DataMember]
        public NavigationType NavigationType { get; set; }

        public ScreenFolderInfo Parent
        {
            get => GetParentFolder() as ScreenFolderInfo;
            set => SetParentFolder(value);
        }

        public IList<UniqueObjectInfoBase> Children { get; private set; } = new List<UniqueObjectInfoBase>();

        public void Add(UniqueObjectInfoBase child) => (Children ??= new List<UniqueObjectInfoBase>()).Add(child);

        public IEnumerable<UniqueObjectInfoBase> GetChildrenObjects() => Children ?? Enumerable.Empty<UniqueObjectInfoBase>();
    }

    /// <summary>A folder of contents.</summary>
    [DataContract]
    public class ContentFolderInfo : UniqueObjectInfoBase, INavigationFolderObjectInfo
    {
        public ContentFolderInfo()
        {
            ObjectType = ObjectType.ContentFolder;
        }

        public IList<ContentInfo> Children { get; private set; } = new List<ContentInfo>();

        public void Add(UniqueObjectInfoBase child) => (Children ??= new List<ContentInfo>()).Add((ContentInfo)child);

        public IEnumerable<UniqueObjectInfoBase> GetChildrenObjects() => Children ?? Enumerable.Empty<ContentInfo>();
    }

    /// <summary>The place of one object in the stored tree: its id and the objects below it.</summary>
    [DataContract]
    public class Hierarchy
    {
        [DataMember]
        public Guid ObjectId { get; set; }

        [DataMember]
        public List<Hierarchy> Children { get; set; }
    }
}
