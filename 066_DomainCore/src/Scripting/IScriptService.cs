using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.Scripting
{
    /// <summary>The block script of one screen (or of the project's global script): its sections, blocks and connections.</summary>
    public interface IScriptService
    {
        Task<IScriptSectionCollection> GetSectionsAsync(CancellationToken cancellationToken = default);

        /// <summary>The sections, opened as <paramref name="options"/> says (for editing or for reading).</summary>
        Task<IScriptSectionCollection> GetSectionsAsync(ScriptOpenOptions options, CancellationToken cancellationToken = default);

        Task<IScriptSection> GetSectionAsync(int sectionIndex, CancellationToken cancellationToken = default);

        Task<ScriptBlock> GetByIdAsync(Guid uniqueId, CancellationToken cancellationToken = default);

        /// <summary>The blocks of the given ids that exist; a missing id is left out.</summary>
        Task<IList<ScriptBlock>> GetByIdsAsync(IList<Guid> uniqueIds, CancellationToken cancellationToken = default);

        Task SaveAsync(ScriptSaveOptions options, CancellationToken cancellationToken = default);

        /// <summary>Adds an empty section where <paramref name="options"/> says; returns the index it got.</summary>
        Task<int> AddSectionAsync(BlockAddOptions options, CancellationToken cancellationToken = default);

        Task<ChangeInfoCollection> AddRangeAsync(ICollection<ScriptBlock> blocks, BlockAddOptions options, CancellationToken cancellationToken = default);

        Task<ChangeInfoCollection> DeleteAsync(ICollection<Guid> uniqueIds, CancellationToken cancellationToken = default);

        Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<ScriptBlock> patch, CancellationToken cancellationToken = default);

        /// <summary>Moves the blocks to the section <paramref name="sectionIndex"/>; -1 keeps them in their sections.</summary>
        Task MoveAsync(ICollection<Guid> uniqueIds, int sectionIndex, CancellationToken cancellationToken = default);

        Task MoveSectionAsync(int sourceIndex, int targetIndex, CancellationToken cancellationToken = default);

        Task DeleteSectionAsync(ICollection<int> sectionIndexes, CancellationToken cancellationToken = default);

        /// <summary>Puts back the sections saved in the file <paramref name="fileName"/>.</summary>
        Task RestoreSectionsAsync(string fileName, SectionRestoreOptions options, CancellationToken cancellationToken = default);

        /// <summary>The sections that <paramref name="data"/> names, serialized as text.</summary>
        Task<string> GetSerializeAsStringAsync(ScriptSectionAdditionalData data, CancellationToken cancellationToken = default);

        Task RemoveExtraInfoFromSectionsAsync(IList<Guid> uniqueIds, CancellationToken cancellationToken = default);

        Task<bool> CanConnectAsync(ScriptBlock source, ScriptBlock target, ConnectionData connectionData);

        /// <summary>Connects a point of <paramref name="source"/> to a point of <paramref name="target"/>; false when the connection is refused.</summary>
        Task<bool> ConnectAsync(ScriptBlock source, ScriptBlock target, ConnectionData connectionData, CancellationToken cancellationToken = default);

        Task<bool> DisconnectAsync(ScriptBlock block, int pointIndex, string partName, CancellationToken cancellationToken = default);

        /// <summary>Copies of the blocks with new ids, their connections among each other kept.</summary>
        IList<ScriptBlock> CreateCopy(IList<ScriptBlock> blocks);

        /// <summary>The kinds of blocks that can be connected at the point the request names.</summary>
        IList<ScriptBlockIntelliSenseItem> GetConnectableTypes(ScriptBlockCompletionRequest request);

        /// <summary>Marks the script as changed and tells the listeners of object changes.</summary>
        Task MarkDirtyAndPublishChangesAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>A point (and part) of a block for which connectable kinds of blocks are asked.</summary>
    public class ScriptBlockCompletionRequest
    {
        public ScriptBlockCompletionRequest(ScriptBlock block, int pointIndex, string partName)
        {
            Block = block;
            PointIndex = pointIndex;
            PartName = partName;
        }

        public ScriptBlock Block { get; }

        public int PointIndex { get; }

        public string PartName { get; }
    }

    /// <summary>A kind of block offered for a point, and the point (and part) of it that connects.</summary>
    public class ScriptBlockIntelliSenseItem
    {
        public ScriptBlockDefinition Definition { get; set; }

        public int PointIndex { get; set; }

        public string PartName { get; set; }
    }

    /// <summary>Hands out the script service of a screen of the open store.</summary>
    public interface IScriptBlockServiceFactory
    {
        IScriptService GetService(Guid screenUniqueId, StoreInfo storeInfo);
    }

    /// <summary>Which point and part of a block connect to which point and part of another.</summary>
    public class ConnectionData
    {
        public ConnectionData(int pointIndex, int targetPointIndex, string partName, string targetPartName)
        {
            PointIndex = pointIndex;
            TargetPointIndex = targetPointIndex;
            PartName = partName;
            TargetPartName = targetPartName;
        }

        public int PointIndex { get; }

        public int TargetPointIndex { get; }

        public string PartName { get; }

        public string TargetPartName { get; }
    }

    public class ScriptOpenOptions
    {
        /// <summary>The script is opened for editing (it stays open until saved with <see cref="ScriptSaveOptions.EndEdit"/>).</summary>
        public bool ForEdit { get; set; }
    }

    public class ScriptSaveOptions
    {
        /// <summary>Editing ends with this save.</summary>
        public bool EndEdit { get; set; }
    }

    /// <summary>Where blocks or a new section are added.</summary>
    public class BlockAddOptions
    {
        public BlockAddOptions(int sectionIndex, bool assignNewIds = true)
        {
            SectionIndex = sectionIndex;
            AssignNewIds = assignNewIds;
        }

        public int SectionIndex { get; }

        /// <summary>The added blocks get new ids (a paste), or keep theirs (an undo).</summary>
        public bool AssignNewIds { get; set; }

        /// <summary>Connections to make from added blocks (by their id) to blocks outside them.</summary>
        public IReadOnlyDictionary<Guid, ScriptBlockConnection> ConnectionsToAdd { get; set; }
    }

    public class SectionRestoreOptions
    {
        public SectionRestoreOptions(ICollection<int> sectionIndexes)
        {
            SectionIndexes = sectionIndexes;
        }

        /// <summary>Where the restored sections go back, in the order they were saved.</summary>
        public ICollection<int> SectionIndexes { get; }

        public bool AssignNewIds { get; set; }
    }

    /// <summary>Which sections to serialize, and how.</summary>
    public class ScriptSectionAdditionalData
    {
        public ICollection<int> SectionsToInclude { get; set; }

        /// <summary>The sections are turned into text-script form.</summary>
        public bool IsTextScriptTransform { get; set; }
    }
}
