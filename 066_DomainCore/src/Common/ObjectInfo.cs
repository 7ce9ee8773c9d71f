using System;

namespace Domain.Core.Common
{
    /// <summary>Names one object of a store: its kind, its variant and its id.</summary>
    public class ObjectInfo
    {
        public ObjectInfo(ObjectType type, Guid uniqueId)
            : this(type, null, uniqueId)
        {
        }

        public ObjectInfo(ObjectType type, string subType, Guid uniqueId)
        {
            Type = type;
            SubType = subType;
            UniqueId = uniqueId;
        }

        public ObjectInfo(ObjectType type, string subType, Guid uniqueId, Guid screenId)
            : this(type, subType, uniqueId)
        {
            ScreenId = screenId;
        }

        /// <summary>The screen the object stands in; null for an object of no screen.</summary>
        public Guid? ScreenId { get; }

        public ObjectType Type { get; }

        public string SubType { get; }

        public Guid UniqueId { get; }

        /// <summary>The object's values as its editor holds them (a block not yet in its screen's script); null to read the stored object's.</summary>
        public IPropertyInfoCollection Properties { get; set; }
    }
}
