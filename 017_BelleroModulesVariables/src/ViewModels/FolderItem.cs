/*
 * Pairs a parent folder identifier with a set of child identifiers. The parent can be reassigned,
 * but the set reference cannot.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.Variables.ViewModels
{
    public class FolderItem
    {
        public FolderItem(Guid parentId, HashSet<Guid> childIds)
        {
            ParentId = parentId;
            ChildIds = childIds;
        }

        public Guid ParentId { get; set; }

        public HashSet<Guid> ChildIds { get; }
    }
}
