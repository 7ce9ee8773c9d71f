using System;
using System.Collections.Generic;

namespace Domain.Core.ScreenDesign
{
    /// <summary>The root of the screens: the screens and screen folders at its top, in their order.</summary>
    public class ScreensFolderInfo
    {
        public Guid UniqueId { get; set; }

        public IList<UniqueObjectInfoBase> Children { get; } = new List<UniqueObjectInfoBase>();
    }

    /// <summary>The root of the contents: the contents and content folders at its top, in their order.</summary>
    public class ContentsFolderInfo
    {
        public Guid UniqueId { get; set; }

        public IList<UniqueObjectInfoBase> Children { get; } = new List<UniqueObjectInfoBase>();
    }

    /// <summary>The tree of screens and the tree of contents of the project, as the explorer shows them.</summary>
    public class ScreenDesignHierarchyInfo
    {
        public ScreensFolderInfo ScreensFolderInfo { get; set; }

        public ContentsFolderInfo ContentsFolderInfo { get; set; }
    }
}
