using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.Common
{
    /// <summary>What a service did to an object.</summary>
    public enum ChangeType
    {
        New,
        Update,
        Delete,
        Add = New,
        Added = New,
        Updated = Update,
        Deleted = Delete,
        Remove = Delete,
        Changed = Update,
        Created = New,
        Removed = Delete,
        AddNew = New,
        Name = 3,
        AnyProperty = Update,
        Subtype = 4,

        /// <summary>Objects a deletion's undo brought back.</summary>
        UndoDeletion = 5,
        Modified = Update,
        Insert = New,
        UpdateBatch = Update,
        PropertyModified = Update,
        PositionChanged = Update,
        PropertyChanged = Update,
        AddChange = New,
        DeleteChange = Delete,
        UpdateChange = Update,

        /// <summary>A property of a driver or of its equipment that changes the driver's shown name.</summary>
        DriverPropertyChanged = 6
    }

    /// <summary>One object a service added, changed or deleted.</summary>
    public class ChangeInfo
    {
        public ChangeInfo(ChangeType changeType, ObjectType objectType, Guid objectId)
        {
            ChangeType = changeType;
            ObjectType = objectType;
            ObjectId = objectId;
        }

        public ChangeType ChangeType { get; }

        public ObjectType ObjectType { get; }

        public Guid ObjectId { get; }

        /// <summary>The objects above the changed one (its structure, its folder), the nearest first.</summary>
        public IList<Guid> ParentIds { get; set; } = new List<Guid>();

        /// <summary>The full name of the object ("Motor.Speed"), when the service reports it.</summary>
        public string ObjectFullName { get; set; }

        /// <summary>The full names of the properties an update changed.</summary>
        public IList<string> PropertyFullNames { get; set; } = new List<string>();
    }

    /// <summary>The changes one service call made, in the order it made them.</summary>
    public class ChangeInfoCollection : IEnumerable<ChangeInfo>
    {
        private readonly List<ChangeInfo> _changes;

        public ChangeInfoCollection()
            : this(Enumerable.Empty<ChangeInfo>())
        {
        }

        public ChangeInfoCollection(IEnumerable<ChangeInfo> changes)
        {
            _changes = new List<ChangeInfo>(changes ?? throw new ArgumentNullException(nameof(changes)));
        }

        public static ChangeInfoCollection Empty => new ChangeInfoCollection();

        public void Add(ChangeInfo change) => _changes.Add(change ?? throw new ArgumentNullException(nameof(change)));

        /// <summary>The changes of one kind; null when the call made none of that kind (the views test for null).</summary>
        public IReadOnlyCollection<ChangeInfo> GetChanges(ChangeType changeType)
        {
            var changes = _changes.Where(c => c.ChangeType == changeType).ToList();
            return changes.Count == 0 ? null : changes;
        }

        public IEnumerator<ChangeInfo> GetEnumerator() => _changes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>How many changes the call made.</summary>
        public int Count => _changes.Count;
    }
}
