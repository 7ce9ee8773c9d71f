/*
 * Extends the add-blocks command so that, once the blocks are added to a section, one of them is
 * connected to an existing block in that section. The target id and connection data are used up by
 * the first AddAsync call, so only that call makes a connection and later calls act like the plain
 * add. The target is looked up among the block editor's item view models for the section, and both
 * ends refresh their connection display afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Modules.ScreenDesign.ViewModels;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    /// <summary>
    /// Command that allows to add a <see cref="ScriptBlock"/> to a section of <see cref="ScriptBlockCollection"/> and connect it to other block
    /// </summary>
    public class ScriptBlocksAddAndConnectCommand : ScriptBlocksAddCommand
    {
        private Guid? _targetElementId;
        private ConnectionData _connectionData;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="screenId">The screen id</param>
        /// <param name="connectionData">The connection data</param>
        public ScriptBlocksAddAndConnectCommand(
            ScriptBlock blockToAdd,
            Guid? targetElementId,
            int sectionIndex,
            Guid screenId,
            ConnectionData connectionData,
            string blockLocalizationKey)
            : this(new [] {blockToAdd}, targetElementId, sectionIndex, screenId, connectionData, blockLocalizationKey)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="screenId">The screen id</param>
        /// <param name="connectionData">The connection data</param>
        public ScriptBlocksAddAndConnectCommand(
            IList<ScriptBlock> blocksToAdd,
            Guid? targetElementId,
            int sectionIndex,
            Guid screenId,
            ConnectionData connectionData,
            string blockLocalizationKey)
            : base(blocksToAdd, sectionIndex, screenId, blockLocalizationKey)
        {
            _targetElementId = targetElementId;
            _connectionData = connectionData;
        }

        protected override async Task<ChangeInfoCollection> AddAsync(
            IList<ScriptBlock> models,
            CancellationToken cancellationToken = default)
        {
            ConnectionData connectionData = _connectionData;
            Guid? targetElementId = _targetElementId;

            // Clearing the fields before the base add means any later AddAsync on this instance
            // skips the connect step, even if this call throws.
            _connectionData = default;
            _targetElementId = default;

            ChangeInfoCollection changes = await base.AddAsync(models, cancellationToken).ConfigureAwait(true);
            if (connectionData is null || targetElementId is null)
                return changes;

            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(ScreenId, cancellationToken).ConfigureAwait(true);
            // SectionIndex comes from the base command. The target must already be an item of that
            // section; otherwise the blocks stay added but are not connected.
            BlockSectionItemViewModel itemSectionViewModel = context.ViewModel.Items[SectionIndex];
            BlockItemViewModel targetItem =
                itemSectionViewModel.FirstOrDefault(b => b.UniqueId == targetElementId);
            if (targetItem is null)
                return changes;

            // The source is the first added block that is not the target itself. First throws if
            // every added block has the target's id.
            await context.Service.ConnectAsync(
                    models.First(b => b.UniqueId != targetItem.Block.UniqueId),
                    targetItem.Block,
                    connectionData, 
                    cancellationToken)
                .ConfigureAwait(true);

            // The source item to refresh is looked up by the first added block's id and may be
            // missing from the items, hence the null check.
            BlockItemViewModel item = context.ViewModel.Items.TryGetItem(models.First().UniqueId);
            item?.RefreshConnections();
            targetItem.RefreshConnections();

            return changes;
        }
    }
}
