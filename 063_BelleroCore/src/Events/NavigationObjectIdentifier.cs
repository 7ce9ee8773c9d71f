using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Bellero.Core.Events
{
    /// <summary>Names one object of the project: its kind, its variant, its id and the objects above it.</summary>
    public class ObjectIdentifier
    {
        public ObjectIdentifier(ObjectType objectType, string subType = null, Guid uniqueId = default(Guid))
        {
            ObjectType = objectType;
            SubType = subType;
            UniqueId = uniqueId;
        }

        public ObjectType ObjectType { get; }

        public string SubType { get; }

        public Guid UniqueId { get; }

        /// <summary>The objects above the target (its folder, its group), the nearest first, for views that show a tree.</summary>
        public IList<Guid> ParentIds { get; } = new List<Guid>();
    }

    /// <summary>An object a view selects after navigation (and the property the property inspector shows).</summary>
    public class NavigationObjectIdentifier : ObjectIdentifier
    {
        /// <param name="containerId">The object the target stands in (a screen, a control group), when it stands in one.</param>
        public NavigationObjectIdentifier(ObjectType objectType, string subType = null, Guid uniqueId = default(Guid), Guid? containerId = null, string propertyFullName = null)
            : base(objectType, subType, uniqueId)
        {
            ScreenUniqueId = containerId;
            PropertyFullName = propertyFullName;
        }

        /// <summary>The screen (or other container) the target stands in; null when it stands in none.</summary>
        public Guid? ScreenUniqueId { get; }

        /// <summary>The property to show in the property inspector; null for none.</summary>
        public string PropertyFullName { get; }
    }
}
