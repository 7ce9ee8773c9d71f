using System;

namespace Domain.Core.Common
{
    /// <summary>The kind of store whose objects a view edits.</summary>
    public enum StoreType
    {
        Project,
        Document,
        RdbmsDatabase = Project
    }

    /// <summary>Names the store (the open project, or a document of it) that a view edits; undo/redo and saving go by it.</summary>
    public class StoreInfo : IEquatable<StoreInfo>
    {
        public Guid StoreId { get; set; }

        public StoreType StoreType { get; set; }

        public bool Equals(StoreInfo other) => other != null && other.StoreId == StoreId && other.StoreType == StoreType;

        public override bool Equals(object obj) => Equals(obj as StoreInfo);

        public override int GetHashCode() => (StoreId.GetHashCode() * 397) ^ (int)StoreType;
    }
}
