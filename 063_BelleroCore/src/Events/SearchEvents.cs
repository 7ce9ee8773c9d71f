using System;
using System.Collections.Generic;
using Domain.Core.Common;

namespace Bellero.Core.Events
{
    /// <summary>Published before a job that a running cross-reference search must not overlap: the search asks the user and tells whether it stopped.</summary>
    public class CancelSearchEventArgs
    {
        /// <summary>Whether the sender may go ahead (no search runs, or the user stopped it).</summary>
        public bool CanCancelSearch { get; set; }
    }

    /// <summary>Published when the project's scripts change between text and blocks (<see cref="ScriptModeConfiguration"/>).</summary>
    public class ScriptModeChangeEventArgs
    {
    }

    /// <summary>A script block that uses a searched name, with the text found there.</summary>
    public class BlockIdAndSourcePathInfo
    {
        public BlockIdAndSourcePathInfo(Guid blockId, string sourcePath)
        {
            BlockId = blockId;
            SourcePath = sourcePath;
        }

        public Guid BlockId { get; }

        public string SourcePath { get; }
    }

    /// <summary>What the script text editor highlights: the blocks of the screen that hold the found text.</summary>
    public class EditorSearchInfo
    {
        public IList<BlockIdAndSourcePathInfo> SearchBlockIdsWithSelectedSourcePathInScreen { get; set; }

        public string SourceType { get; set; }

        public string SelectedSourcePath { get; set; }
    }

    /// <summary>A script block to open in the script text editor, with what to find there.</summary>
    public class TextEditorObjectIdentifier : NavigationObjectIdentifier
    {
        public TextEditorObjectIdentifier(ObjectType objectType, string subType = null, Guid uniqueId = default(Guid), Guid? containerId = null, string propertyFullName = null)
            : base(objectType, subType, uniqueId, containerId, propertyFullName)
        {
        }

        public EditorSearchInfo SearchInfo { get; set; }

        /// <summary>What the script validation tells of the place in the script.</summary>
        public IDictionary<string, object> Metadata { get; set; }

        /// <summary>The section of the script (its init, main or terminate part) the place stands in.</summary>
        public int? SectionIndex { get; set; }
    }
}
