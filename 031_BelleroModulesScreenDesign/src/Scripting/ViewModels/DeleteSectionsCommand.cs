using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    /// <summary>
    /// Represents a command to Remove sections from a script
    /// </summary>
    public class DeleteSectionsCommand : UndoCommandByBackup
    {
        #region Private Members
        private readonly Guid _screenId;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly HashSet<int> _sectionIndexes;

        private string _blockLocalizationKey;

        #endregion

        public string BlockLocalizationKey
        {
            get => _blockLocalizationKey;
            private set
            {
                // CommandDescription depends on the localization key, so a change to the key also
                // raises a change notification for the description.
                if (SetProperty(ref _blockLocalizationKey, value))
                    OnPropertyChanged(nameof(CommandDescription));
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="screenId">The screen id</param>
        /// <param name="serviceClientFactory">The service factory</param>
        /// <param name="service">The Script Service</param>
        /// <param name="sectionIndexes">The section indexes to remove</param>
        // Operation is redo with a delete and undo with an insert
        // In order to satisfy the requirement the delete operation is backup
        public DeleteSectionsCommand(
            Guid screenId,
            IServiceClientFactory serviceClientFactory,
            IScriptService service,
            HashSet<int> sectionIndexes,
            string blockLocalizationKey)
            : base(null, ScriptBlockUndoHelper.Backup(service, sectionIndexes), UndoableAction.Delete)
        {
            _screenId = screenId;
            _serviceClientFactory = serviceClientFactory;
            _sectionIndexes = sectionIndexes;
            BlockLocalizationKey = blockLocalizationKey;
        }

        #region Overrides of UndoCommandBase

        /// <summary>
        /// Gets the Command Description
        /// </summary>
        public override string CommandDescription =>
            ScriptBlockHelper.GetCommandDescription(BlockLocalizationKey, "REMOVE_BLOCK", "REMOVE_BLOCKS");

        /// <summary>
        /// Removes the sections
        /// </summary>
        protected async Task<bool> RemoveSectionsAsync(CancellationToken cancellationToken)
        {
            // An empty index set is rejected here rather than ignored, so the command never
            // records a delete that removes nothing.
            if (!_sectionIndexes.Any())
                throw new InvalidOperationException("no section to Remove");

            IScriptService service = _serviceClientFactory.GetInstance<IScriptBlockServiceFactory>()
                .GetService(_screenId, StoreInfo);
            // The script service is updated before the view model, and the view model is only
            // touched when an editor for the screen is open; with no editor the call still reports
            // success.
            await service.DeleteSectionAsync(_sectionIndexes, cancellationToken).ConfigureAwait(true);

            BlockEditorViewModelBase viewModel = GetBlockEditorViewModel(_screenId);
            if (viewModel == null)
                return true;

            // Indexes are removed highest first so that each RemoveAt leaves the positions of the
            // lower indexes still to be removed unchanged; with {1, 3}, removing 1 first would
            // shift the item at 3 down to 2. Negative indexes are skipped.
            foreach (int indexToDelete in _sectionIndexes
                .OrderByDescending(x => x)
                .Distinct()
                .ToList()
                .Where(indexToDelete => indexToDelete >= 0))
            {
                viewModel.Items.RemoveAt(indexToDelete);
            }

            return true;
        }

        private static BlockEditorViewModelBase GetBlockEditorViewModel(Guid screenId
        ) => ScreenDesign.ViewModels.ScreenDesignContext.Instance.GetBlockEditorViewModel(screenId);

        /// <summary>
        /// Add the sections
        /// </summary>
        protected async Task<bool> AddSectionsAsync(CancellationToken cancellationToken = default)
        {
            if (!_sectionIndexes.Any())
                throw new InvalidOperationException("no section to Add");

            string fileName = Path.Combine(BackupFolderPath, SectionBackUpData.SectionFileName);
            IScriptService service = _serviceClientFactory.GetInstance<IScriptBlockServiceFactory>()
                .GetService(_screenId, StoreInfo);
            // The restore reads the file written by SectionBackUpData.TakeBackUpAsync into the
            // backup folder. AssignNewIds is false so the restored blocks keep the ids they had
            // before the delete.
            await service.RestoreSectionsAsync(fileName, new SectionRestoreOptions(_sectionIndexes)
            {
                AssignNewIds = false
            }, cancellationToken).ConfigureAwait(true);

            BlockEditorViewModelBase viewModel = GetBlockEditorViewModel(_screenId);

            if (viewModel == null)
                return true;

            IScriptSectionCollection sections = await viewModel.ScriptService.GetSectionsAsync(cancellationToken)
                .ConfigureAwait(true);

            BlockItemViewModel firstItem = null;
            // The sections are reinserted in ascending index order. Each Insert at
            // sectionIndex assumes the lower indexes are already in place, so the yielded order
            // matters when several sections come back.
            foreach (int sectionIndex in _sectionIndexes.OrderBy(x => x))
            {
                IScriptSection section = sections[sectionIndex];
                BlockSectionItemViewModel itemViewModel = viewModel.ItemFactory.CreateSectionItem(section);
                viewModel.Items.Insert(sectionIndex, itemViewModel);
                foreach (BlockItemViewModel item in section.Select(o => viewModel.ItemFactory.CreateItem(o)))
                {
                    await viewModel.ApplyConditionsAsync(item).ConfigureAwait(true);
                    firstItem ??= item;
                    itemViewModel.Add(item);
                }
            }

            // The first restored block becomes the current element; if the restored sections hold
            // no blocks, the current element stays as it was.
            if (firstItem != null)
                viewModel.CurrentElementInfo =  new Scripting.Controls.CurrentElementInfo(firstItem.SectionItem.Index, firstItem.UniqueId);
            return true;
        }

        /// <summary>
        /// Executes the undo operation
        /// </summary>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return await AddSectionsAsync(cancellationToken);
        }

        /// <summary>
        /// Executes the redo operation
        /// </summary>
        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {

            // Redo takes the backup only when there is no backup folder yet, so the first run
            // captures the sections before they are deleted and later redos reuse that same
            // backup.
            if (BackupFolderPath is null)
                await CreateBackup();
            return await RemoveSectionsAsync(cancellationToken);
        }

        /// <summary>
        /// Returns a collection with the events to handle when navigating to an object's view
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigation goes to the first index in the set. The set must not be empty here, or
            // First throws.
            return NavigationHelper.GetBlockNavigationArgs(
                new SectionIdentifier(_sectionIndexes.First(), _screenId));
        }

        protected override ObjectType ObjectType => ObjectType.BlockSection;

        protected override void InternalCleanUp()
        {
        }

        #endregion
    }
}
