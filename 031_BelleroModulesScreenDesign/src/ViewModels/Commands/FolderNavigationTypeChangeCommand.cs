/*
 * Undoes and redoes a change to a screen folder's navigation type while keeping the editable
 * system switches of the master screens under that folder. Each undo or redo first reads the
 * switches backed up by the opposite operation, then backs up the current switches, then lets the
 * base class apply the property patch. Finally it swaps the backed-up switches into each master
 * screen in place of the ones there now. Undo fills the undo backups and uses up the redo backups,
 * and redo does the reverse. Backups are cleaned up once they have been restored.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Bellero.Modules.ScreenDesign.Views;
    using Bellero.Shared.Extensions;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.ScreenDesign;

    internal class FolderNavigationTypeChangeCommand : ScreenExplorerPropertyChangeCommand
    {
        internal const string Switch = "Switch";
        private readonly Guid _objectId;
        /// <summary>
        /// Backups taken during redo, before the new value is applied, so they hold the switches
        /// from before the change; the next undo restores them.
        /// </summary>
        private Dictionary<Guid, BackupProvider> _redoBackupProviders;
        /// <summary>
        /// Backups taken during undo, before the old value is applied, so they hold the switches
        /// from after the change; the next redo restores them.
        /// </summary>
        private Dictionary<Guid, BackupProvider> _undoBackupProviders;

        public FolderNavigationTypeChangeCommand(ScreenExplorerUpdateCommandArgs commandParams)
            : base(commandParams)
        {
            this._objectId = commandParams.ObjectId;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The redo backups must be read before they are cleaned up below; if there are none
            // yet, an empty collection comes back and no switches are replaced.
            MultiValueDictionary<Guid, PropertyObject> objectsWithMasterScreenIdCollection =
                await GetDeserializePropertyObjectsWithUpdatedResourceValueAsync(this._redoBackupProviders, cancellationToken).ConfigureAwait(true);
            // The snapshot is taken before the base undo changes the navigation type, so the next
            // redo can bring back the switches as they are now.
            this._undoBackupProviders = await this.TakeBackForSystemEditableObjectsAsync().ConfigureAwait(true);

            await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);

            // Runs after the base patch so the restored switches land on screens that already
            // carry the reverted navigation type.
            await ReplaceEditableSwitchesAsync(
                                        this.CommandParams.Service,
                                        this.CommandParams.ServiceFactory,
                                        this.CommandParams.StoreInfo,
                                        objectsWithMasterScreenIdCollection,
                                        cancellationToken).ConfigureAwait(true);

            if (this._redoBackupProviders == null)
            {
                return true;
            }

            // The providers are cleaned up and the dictionary cleared, so CleanUp later finds
            // nothing left in this set to release.
            this._redoBackupProviders.Values.ForEach(x => x.CleanUp());
            this._redoBackupProviders.Clear();

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Mirrors the undo path: the undo backups are read first, a fresh redo snapshot is
            // taken, the new value is applied, then the switches are swapped.
            MultiValueDictionary<Guid, PropertyObject> objectsWithMasterScreenIdCollection =
                await GetDeserializePropertyObjectsWithUpdatedResourceValueAsync(this._undoBackupProviders, cancellationToken).ConfigureAwait(true);
            this._redoBackupProviders = await this.TakeBackForSystemEditableObjectsAsync().ConfigureAwait(true);

            await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);

            await ReplaceEditableSwitchesAsync(
                                                this.CommandParams.Service,
                                                this.CommandParams.ServiceFactory,
                                                this.CommandParams.StoreInfo,
                                                objectsWithMasterScreenIdCollection,
                                                cancellationToken).ConfigureAwait(true);

            if (this._undoBackupProviders == null)
            {
                return true;
            }

            this._undoBackupProviders.Values.ForEach(x => x.CleanUp());
            this._undoBackupProviders.Clear();

            return true;
        }

        /// <summary>
        /// Turns each backup into its stored graphic objects, keyed by the master screen id the
        /// backup was made for. A null backup map gives an empty result. Resource values are
        /// re-bound, so restored objects show the current resource value rather than the one in
        /// force at backup time.
        /// </summary>
        internal static async Task<MultiValueDictionary<Guid, PropertyObject>> GetDeserializePropertyObjectsWithUpdatedResourceValueAsync(
                                                                    Dictionary<Guid, BackupProvider> backupProviders,
                                                                    CancellationToken cancellationToken)
        {
            var objectsWithMasterScreenIdCollection = new MultiValueDictionary<Guid, PropertyObject>();

            if (backupProviders == null)
            {
                return objectsWithMasterScreenIdCollection;
            }

            foreach (KeyValuePair<Guid, BackupProvider> backupProvider in backupProviders)
            {
                // current resource value may have been changed since backup, so need to extract all property objects, to update resource value
                List<GraphicObject> currentProperties = await backupProvider.Value
                                                                                   .DeserializePropertyObjectsAsync<GraphicObject>(cancellationToken)
                                                                                   .ToListAsync(cancellationToken)
                                                                                   .ConfigureAwait(true);

                // restored property objects may contain value of resource, which was changed since backup
                // so we need to re-bind current resource value
                ResourceValueUpdateHelper.UpdateResourceValue(currentProperties, backupProvider.Value.BackupFolderPath);

                // Adds all objects from one backup under that backup's screen id.
                objectsWithMasterScreenIdCollection.AddRange(backupProvider.Key, currentProperties);
            }

            return objectsWithMasterScreenIdCollection;
        }

        /// <summary>
        /// For each master screen id, fetches the screen and removes its current editable system
        /// switches from their parent. It tells the screen service they were deleted, then inserts
        /// the restored objects at the original positions, matching them by name. Last, it notifies
        /// the service that all restored objects of that screen were added.
        /// </summary>
        internal static async Task ReplaceEditableSwitchesAsync(
            IScreenDesignService service,
            IServiceClientFactory serviceClientFactory,
            StoreInfo storeInfo,
            MultiValueDictionary<Guid, PropertyObject> objectsWithMasterScreenIdCollection,
            CancellationToken cancellationToken)
        {
            foreach (KeyValuePair<Guid, IReadOnlyCollection<PropertyObject>> objectsWithMasterScreenId in objectsWithMasterScreenIdCollection)
            {
                ICollection<PropertyObject> existingSwitches = ScreenExplorerCommandHelper.
                                                                            GetEditableSystemSwitches(
                                                                                (MasterScreen)await service.GetScreenAsync(
                                                                                                               objectsWithMasterScreenId.Key,
                                                                                                               cancellationToken).ConfigureAwait(true));

                // The parent of the first current switch is the one used for removing and
                // inserting every switch of this screen.
                PropertyObject parent = existingSwitches.First().Parent;

                // With no parent there is nowhere to remove or insert, so this screen is skipped
                // and its restored objects are not added.
                if (parent == null)
                {
                    continue;
                }

                // Item1 - name, Item2 - initial index
                List<(string, int)> nameIndexMap = existingSwitches
                                                                .Select(existingSwitch => new { existingSwitch, index = parent.Children.IndexOf(existingSwitch) })
                                                                .Select(a => (a.existingSwitch.Name, a.index))
                                                                .ToList();

                // Sorting by original index in ascending order is what makes the step-adjusted
                // removal and the later insertion land on the right positions.
                nameIndexMap = nameIndexMap.OrderBy(m => m.Item2)
                                                    .ToList(nameIndexMap.Count);

                // index will be changing on each removing of the property object
                // fix it by decreasing index on specified step
                int step = 0;
                // For example, switches at indices 2, 5 and 7 are removed by RemoveAt(2), then
                // RemoveAt(4), then RemoveAt(5), because each earlier removal shifts the later
                // items down by one.
                foreach (int index in nameIndexMap.Select(m => m.Item2))
                {
                    parent.Children.RemoveAt(index - step);
                    step++;
                }

                // A screen service instance is obtained for this store and this master screen id.
                IScreenService screenService = serviceClientFactory.GetInstance<IScreenService>(storeInfo, objectsWithMasterScreenId.Key);
                await screenService.NotifyDeleteRangeAsync(existingSwitches, cancellationToken).ConfigureAwait(true);

                // Inserting in ascending index order restores the original layout; in the example,
                // inserts at 2, 5 and 7 each push later items back to where they were. The
                // restored object is the first one with a matching Name.
                foreach (var (name, index) in nameIndexMap)
                {
                    parent.Children.Insert(
                                        index,
                                        objectsWithMasterScreenId.Value.First(x => x.Name == name));
                }

                await screenService.NotifyAddRangeAsync(
                                                    objectsWithMasterScreenId.Value.ToList(),
                                                    cancellationToken: cancellationToken).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Walks every descendant of the folder and keeps the master screens whose parent uses
        /// Switch or AutomaticROC navigation. For each such screen it backs up the editable system
        /// switches, if it has any, and keys the backup by the screen's unique id.
        /// </summary>
        private async Task<Dictionary<Guid, BackupProvider>> TakeBackForSystemEditableObjectsAsync()
        {
            var backupProviders = new Dictionary<Guid, BackupProvider>();

            ScreenFolderInfo screenFolderInfo = (ScreenFolderInfo)this.CommandParams.Service.GetNavigationObject(this._objectId);

            foreach (ScreenInfo screenInfo in ScreenObjectInfoLoader.EnumerateAllChildren(screenFolderInfo)
                                                                    .OfType<ScreenInfo>()
                                                                    .Where(x => x.ObjectType == ObjectType.MasterScreen))
            {
                // Because && binds tighter than ||, a screen is skipped when it has no parent, or
                // when its parent's navigation type is neither Switch nor AutomaticROC.
                if (screenInfo.Parent == null || screenInfo.Parent.NavigationType != NavigationType.Switch &&
                                                screenInfo.Parent.NavigationType != NavigationType.AutomaticROC)
                {
                    continue;
                }

                var masterScreen = (MasterScreen)await this.CommandParams.Service.GetPropertyObjectAsync(screenInfo.UniqueId, screenInfo.ObjectType, default)
                                                         .ConfigureAwait(true);

                var editableSwitchesIds =
                    ScreenExplorerCommandHelper.GetEditableSystemSwitches(masterScreen)
                                                .Select(x => x.UniqueId).ToList();

                // Screens without editable switches get no backup entry, so
                // ReplaceEditableSwitchesAsync leaves them untouched later.
                if (editableSwitchesIds.Count <= 0)
                {
                    continue;
                }

                // The key is the master screen id, which ReplaceEditableSwitchesAsync later uses
                // to fetch the screen and its screen service.
                backupProviders.Add(masterScreen.UniqueId, await ScreenExplorerCommandHelper.CreateBackupAsync(this.StoreInfo, masterScreen.UniqueId, editableSwitchesIds)
                                                                                 .ConfigureAwait(true));
            }

            return backupProviders;
        }

        /// <summary>
        /// Releases whichever backup sets are still held, then lets the base class clean up.
        /// </summary>
        public override void CleanUp()
        {
            // clean up undo command
            this._undoBackupProviders?.Values.ForEach(x => x.CleanUp());

            // clean up redo command
            this._redoBackupProviders?.Values.ForEach(x => x.CleanUp());

            base.CleanUp();
        }
    }
}
