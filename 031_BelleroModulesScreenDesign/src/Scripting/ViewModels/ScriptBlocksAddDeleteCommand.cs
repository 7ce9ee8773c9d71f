namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Bellero.Modules.ScreenDesign.Scripting.Controls;
    using Bellero.Modules.ScreenDesign.ViewModels;
    using Bellero.Shared.Extensions;
    using Domain.Core.Common;
    using Domain.Core.Scripting;

    /// <summary>
    /// The base class for <see cref="ScriptBlock"/>s add and delete commands.
    /// </summary>
    public abstract class ScriptBlocksAddDeleteCommand : AddPropertyObjectUndoCommandByBackup<ScriptBlock>
    {
        private string _blockLocalizationKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptBlocksAddDeleteCommand"/> class.
        /// </summary>
        /// <param name="scriptBlocks">The script blocks.</param>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <param name="screenId">The screen id.</param>
        /// <param name="action">The undoable action.</param>
        /// <param name="blockLocalizationKey">The localization key for block comment.</param>
        protected ScriptBlocksAddDeleteCommand(
            IList<ScriptBlock> scriptBlocks, int sectionIndex, Guid screenId, UndoableAction action, string blockLocalizationKey)
            : base(null, scriptBlocks, ScriptBlockUndoHelper.Backup(screenId, scriptBlocks), action)
        {
            ScreenId = screenId;
            BlockLocalizationKey = blockLocalizationKey;
            SectionIndex = sectionIndex;
        }

        /// <summary>
        /// Gets the screen id.
        /// </summary>
        /// <value>The screen id.</value>
        public Guid ScreenId { get; }

        /// <summary>
        /// Gets the block comment localization key.
        /// </summary>
        /// <value>The block localization key.</value>
        public string BlockLocalizationKey
        {
            get => _blockLocalizationKey;
            private set
            {
                if (SetProperty(ref _blockLocalizationKey, value))
                {
                    OnPropertyChanged(nameof(CommandDescription));
                }
            }
        }

        /// <summary>
        /// Gets the section index.
        /// </summary>
        /// <value>
        /// The section index.
        /// </value>
        public int SectionIndex { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this section is removed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this section is removed; otherwise, <c>false</c>.
        /// </value>
        public bool IsSectionRemoved { get; private set; }

        /// <summary>
        /// Gets a value indicating whether new identifiers should be assigned to blocks.
        /// </summary>
        /// <value>
        /// <c>true</c> if new identifiers should be assigned to blocks; otherwise, <c>false</c>.
        /// </value>
        public bool AssignNewIds { get; protected set; }

        /// <summary>
        /// Adds model <see cref="ScriptBlock" /> objects asynchronously.
        /// </summary>
        /// <param name="models">The script blocks to add.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning a <see cref="ChangeInfoCollection" /> containing all changes performed.
        /// </returns>
        protected override async Task<ChangeInfoCollection> AddAsync(IList<ScriptBlock> models, CancellationToken cancellationToken = default)
        {
            BlockEditorContext context = await GetContextAsync(ScreenId, cancellationToken).ConfigureAwait(true);

            var backupData = (ScriptBlockBackupData)BackupData;
            (ChangeInfoCollection changes, IScriptSection sectionToAdd, int insertIndex) =
                await AddImplAsync(context, models, SectionIndex, IsSectionRemoved, backupData).ConfigureAwait(true);
            // The service may place the blocks in a different section than requested, for example
            // a newly created one, so later deletes and undo/redo must use the index actually
            // used.
            SectionIndex = insertIndex;

            await AddItemViewModels(context, models, insertIndex, sectionToAdd).ConfigureAwait(true);
            RefreshChangedConnections(context, changes);

            // Update backup with actually added ids.
            backupData.Ids = changes
                .GetChanges(ChangeType.Added)
                ?.Where(c => c.ObjectType != ObjectType.ConnectionCollection)
                .Select(c => c.ObjectId)
                .Distinct()
                .ToList();

            // Stored connections are needed only for the first re-add after a delete; clearing
            // them keeps later adds from restoring connections that no longer apply.
            backupData.Connections = null;

            return changes;
        }

        /// <summary>
        /// Updates the backup ids from the added <see cref="ChangeInfo" />.
        /// </summary>
        /// <param name="changes">The change information.</param>
        protected override void UpdateBackupIdsFromChangeInfo(ChangeInfoCollection changes) =>
            PropertyObjectBackupData.Ids = changes
                .GetChanges(ChangeType.Added)
                ?.Where(c => c.ObjectType != ObjectType.ConnectionCollection)
                .Select(c => c.ObjectId)
                .Distinct()
                .ToList();

        /// <summary>
        /// Only items whose Connections property changed are refreshed; ids with no item in the
        /// editor are skipped.
        /// </summary>
        private static void RefreshChangedConnections(BlockEditorContext context, ChangeInfoCollection changes) =>
            changes.GetChanges(ChangeType.Changed)
                   ?.Where(c => c.PropertyFullNames.Contains(nameof(ScreenItemWithConnections.Connections)))
                   .Select(c => context.ViewModel.Items.TryGetItem(c.ObjectId))
                   .Where(i => i != null)
                   .ForEach(i => i.RefreshConnections());

        private async Task<(ChangeInfoCollection, IScriptSection, int)> AddImplAsync(BlockEditorContext context, ICollection<ScriptBlock> objects, int sectionIndex, bool addSection, ScriptBlockBackupData backupData)
        {
            // A negative index means no target section, so a new section is always created.
            if (sectionIndex < 0)
            {
                addSection = true;
            }
            else if (!addSection && objects.Any(o => o.ScriptObjectType == ScriptBlockType.ListPointer))
            {
                IScriptSection sectionToAdd = await context.Service.GetSectionAsync(sectionIndex).ConfigureAwait(true);
                if (sectionToAdd.Trigger != null)
                {
                    sectionIndex = -1;
                    addSection = true;
                }
            }

            IScriptSection createdScriptSection = null;
            if (addSection)
            {
                BlockAddOptions options = new BlockAddOptions(sectionIndex);
                // The service returns the index the new section actually received, which replaces
                // the requested one.
                sectionIndex = await context.Service.AddSectionAsync(options).ConfigureAwait(true);

                var sectionToAdd = await context.Service.GetSectionAsync(sectionIndex).ConfigureAwait(true);
                // The first block is placed at the origin of the new, empty section; this throws
                // if the block list is empty.
                ScriptBlock firstBlock = objects.First();
                firstBlock.Left = firstBlock.Top = 0;

                createdScriptSection = sectionToAdd;
            }

            BlockAddOptions dataAddOptions = new BlockAddOptions(sectionIndex)
            {
                AssignNewIds = AssignNewIds,
                ConnectionsToAdd = backupData.Connections
            };
            // New ids are assigned only when AssignNewIds is set, which keeps pasted copies from
            // colliding with the originals.
            var changes = await context.Service.AddRangeAsync(objects, dataAddOptions).ConfigureAwait(true);
            return (changes, createdScriptSection, sectionIndex);
        }

        /// <summary>
        /// Adds the item view models.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="objects">The objects.</param>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <param name="sectionToAdd">The section to add.</param>
        private async Task AddItemViewModels(BlockEditorContext context, IList<ScriptBlock> objects, int sectionIndex, IScriptSection sectionToAdd)
        {
            BlockEditorViewModelBase viewModel = context.ViewModel;

            // A section created by the add also needs its own view model, inserted at the same
            // index before any blocks are placed in it.
            if (sectionToAdd != null)
            {
                BlockSectionItemViewModel sectionItem = viewModel.ItemFactory.CreateSectionItem(sectionToAdd);
                viewModel.Items.Insert(sectionIndex, sectionItem);
            }

            BlockSectionItemViewModel sectionItemViewModel = viewModel.Items[sectionIndex];
            // The count before insertion is the index of the first new item, so its localization
            // key can be read afterwards.
            int addedItemIndex = sectionItemViewModel.Count;

            // Insert new items into the UI.
            BlockItemViewModel firstItem = null;
            foreach (var item in objects.Select(o => context.ViewModel.ItemFactory.CreateItem(o)))
            {
                // Conditions are applied before the item is added to the section.
                await viewModel.ApplyConditionsAsync(item).ConfigureAwait(true);

                if (firstItem == null)
                {
                    firstItem = item;
                }

                sectionItemViewModel.Add(item);
            }

            // When no key was supplied, the first added block supplies one, which also raises a
            // change of CommandDescription.
            if (string.IsNullOrEmpty(BlockLocalizationKey))
            {
                BlockLocalizationKey = sectionItemViewModel[addedItemIndex].LocalizationKey;
            }

            if (firstItem != null)
            {
                // The first inserted block becomes the current element.
                viewModel.CurrentElementInfo = new CurrentElementInfo(firstItem.SectionItem.Index, firstItem.UniqueId);
            }
        }

        /// <summary>
        /// Deletes model <see cref="ScriptBlock" /> objects with passed identifiers asynchronously.
        /// </summary>
        /// <param name="ids">The script blocks identifiers.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning a <see cref="ChangeInfoCollection" /> containing all changes performed.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// Throws if <paramref name="ids" /> is <c>null</c>.
        /// </exception>
        protected override Task<ChangeInfoCollection> DeleteAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            if (ids == null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            return DeleteImplAsync(ids, cancellationToken);
        }

        private async Task<ChangeInfoCollection> DeleteImplAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            BlockEditorContext context = await GetContextAsync(ScreenId, cancellationToken).ConfigureAwait(true);
            var changes = await context.Service.DeleteAsync(ids, cancellationToken).ConfigureAwait(true);
            BlockEditorViewModelBase viewModel = context.ViewModel;
            // SectionIndex must still point at the section the blocks were added to; each id must
            // be present there or RemoveAt receives -1.
            BlockSectionItemViewModel sectionItemViewModel = viewModel.Items[SectionIndex];

            foreach (Guid id in ids)
            {
                int index = sectionItemViewModel.IndexOf(o => o.UniqueId == id);
                sectionItemViewModel.RemoveAt(index);
            }

            // Refresh connections of remaining items
            changes.GetChanges(ChangeType.Changed)
                   ?.Where(p => p.PropertyFullNames.Contains(nameof(ScreenItemWithConnections.Connections)))
                   .ForEach(c => viewModel.Items.TryGetItem(c.ObjectId)?.RefreshConnections());

            // Removing the last block also removes the section; the flag makes the next add
            // recreate the section instead of adding to a missing one.
            IsSectionRemoved = sectionItemViewModel.Count == 0;
            if (IsSectionRemoved)
            {
                RemoveSectionViewModelAndSelect(viewModel, sectionItemViewModel);
            }

            return changes;
        }

        private static void RemoveSectionViewModelAndSelect(BlockEditorViewModelBase viewModel, BlockSectionItemViewModel sectionViewModel)
        {
            int removedIndex = viewModel.Items.IndexOf(sectionViewModel);
            if (removedIndex == -1)
            {
                return;
            }

            viewModel.Items.RemoveAt(removedIndex);

            if (viewModel.Items.Count == 0)
            {
                return;
            }

            // Selection moves to the section now at the removed position, or to the last section
            // when the removed one was last.
            removedIndex = Math.Min(viewModel.Items.Count - 1, removedIndex);

            IScriptSection scriptSection = viewModel.Items[removedIndex].Section;
            // The trigger is preferred; otherwise the first block with nothing connected at point
            // 0 is chosen. The id may be null when the section is empty.
            ScriptBlock firstRootBlock = scriptSection.Trigger ?? scriptSection.FirstOrDefault(b => b.Connections.GetByPointIndex(0) == null);

            viewModel.CurrentElementInfo = new CurrentElementInfo(removedIndex, firstRootBlock?.UniqueId);
        }

        /// <summary>
        /// Gets the context asynchronously.
        /// </summary>
        /// <param name="screenId">The screen id.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task returning <see cref="BlockEditorContext"/>.</returns>
        protected static Task<BlockEditorContext> GetContextAsync(Guid screenId, CancellationToken cancellationToken)
             => ScreenDesignContext.Instance.OpenBlockEditorAsync(screenId, cancellationToken);

        /// <summary>
        /// Override <see cref="ICommand.GetViewToNavigate" />.
        /// </summary>
        /// <returns>
        /// The event arguments containing information about view to navigate.
        /// </returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The Ids are the ones refreshed by the last add, so navigation targets the blocks
            // that really exist.
            IList<Guid> blockIds = BackupData.Ids;
            return NavigationHelper.GetBlockNavigationArgs(ScreenId, null, blockIds);
        }

        /// <summary>
        /// Performs cleanup of internal references (if any) to let the garbage collector cleanup the memory held by <see cref="T:BRASANO.Core.UndoRedo.UndoableCommand" /> instance faster.
        /// </summary>
        /// <remarks>
        /// This will also be called if <see cref="P:BRASANO.Core.UndoRedo.UndoableCommand.LifeCycle" /> is <see cref="F:BRASANO.Core.UndoRedo.CommandLifeCycle.Active" /> to perform cleanups that are relevant only from the view model perspective.
        /// </remarks>
        protected override void InternalCleanUp()
        {
            // NOP
        }
    }
}
