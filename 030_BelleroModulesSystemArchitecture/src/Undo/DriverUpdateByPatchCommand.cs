/*
 * Undo command for a property change on a driver, applied through patches. On redo it first
 * snapshots every other leaf property of the driver, leaving out binding values; it does this only
 * if no snapshot exists yet. It then applies the new values and drops from the snapshot each
 * property whose value did not change. On undo it writes back the old values from the patch infos.
 * If snapshot entries remain, it adds one more patch that restores those properties, so other
 * properties altered by the redo are reverted too. The snapshot lives in a field and is reused on
 * later redo and undo cycles.
 */
namespace Bellero.Modules.SystemArchitecture.Undo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Shared;
    using Bellero.Shared.Extensions;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;

    using static System.FormattableString;

    public class DriverUpdateByPatchCommand : UpdateByPatchUndoCommand<Driver>
    {
        private readonly string _viewKey;
        private readonly IPatchFactory _patchFactory;

        /// <summary>
        /// Maps a property's full name to its value from before the first redo. It stays null until
        /// that redo runs, and is then trimmed to the properties the redo changed.
        /// </summary>
        private Dictionary<string, object> _additionalBackup;

        /// <summary>
        /// Id of the driver that is read for the snapshot and used for navigation.
        /// </summary>
        public Guid UniqueId { get; }

        /// <summary>
        /// Full dotted name of the edited property. It is kept out of the snapshot because the
        /// patch infos already carry its old and new values.
        /// </summary>
        public string PropertyName { get; }

        /// <summary>Initializes a new instance of the <see cref="DriverUpdateByPatchCommand" /> class.</summary>
        /// <param name="viewKey">The view key.</param>
        /// <param name="name">The name.</param>
        /// <param name="uniqueId">The unique identifier.</param>
        /// <param name="propertyFullName">Property name with ancestors names with dot as separator.</param>
        /// <param name="serviceBase">The service base.</param>
        /// <param name="patchFactory">The patch factory.</param>
        /// <param name="patchesInfo">The patches information.</param>
        public DriverUpdateByPatchCommand(
            string viewKey,
            string name,
            Guid uniqueId,
            string propertyFullName,
            IServiceBase serviceBase,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchesInfo)
            : base(serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo(name, propertyFullName), UndoableAction.PropertyValueChange)
        {
            this._viewKey = viewKey;
            this._patchFactory = patchFactory;
            this.UniqueId = uniqueId;
            this.PropertyName = propertyFullName;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Opens the driver view focused on this driver and the edited property, with no parent
            // id.
            return NavigationHelper.GetNavigationArgs(this._viewKey, ObjectType.Driver, this.UniqueId, null, this.PropertyName);
        }

        protected override ObjectType ObjectType => ObjectType.Driver;

        /// <summary>
        /// Merges further property changes into the first patch info, so they are undone and redone
        /// with it. Does nothing when there are no patch infos.
        /// </summary>
        internal void UpdatePatchesInfo(IList<PatchPropertyInfo> patchPropertyInfos)
        {
            if (this.PatchesInfo.Any())
            {
                this.PatchesInfo.First().PatchPropertyInfos.AddRange(patchPropertyInfos);
            }
        }

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Undo does not use the base undo path. It goes through ApplyPatchAsync with isUndo true,
        /// which restores the old values plus the remaining snapshot.
        /// </summary>
        protected override Task<bool> UndoOverrideAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.ApplyPatchAsync(true, cancellationToken);
        }

        /// <summary>
        /// Order matters on redo. The snapshot must be taken before the patch is applied and
        /// trimmed after it, so the comparison keeps only values the redo changed. On redo the
        /// result is the base redo's result; on undo it is true once the patches are applied.
        /// </summary>
        private async Task<bool> ApplyPatchAsync(bool isUndo, CancellationToken cancellationToken)
        {
            bool isSuccess;
            if (!isUndo)
            {
                await this.TakeAdditionalBackupAsync().ConfigureAwait(true);
                isSuccess = await this.ConcreteRedoAsync(cancellationToken).ConfigureAwait(true);
                await this.RemoveUnchangedValuesFromBackupAsync().ConfigureAwait(true);
            }
            else
            {
                isSuccess = await this.ApplyAdditionalPatchAsync(cancellationToken).ConfigureAwait(true);
            }

            return isSuccess;
        }
        
        /// <summary>
        /// Re-reads the driver after the redo and removes each snapshot entry whose current value
        /// equals the stored one, compared with object.Equals so boxed values compare by value.
        /// Example: the snapshot holds A=1 and B=2, and after the redo A is 1 and B is 5. Only B=2
        /// is left to restore on undo.
        /// </summary>
        private async Task RemoveUnchangedValuesFromBackupAsync()
        {
            // An empty snapshot has nothing to trim, so reading the driver is skipped.
            if (this._additionalBackup.Count == 0)
            {
                return;
            }

            Driver driver = await this
                .ServiceBase.GetByIdAsync<Driver>(this.UniqueId).ConfigureAwait(true);
            List<IProperty> objAsProperties = driver.EnumerateLeafProperties().ToList();
            foreach (IProperty objectProperty in objAsProperties)
            {
                var objectPropertyName = objectProperty.FullName;
                // The edited property never enters the snapshot, so there is nothing to compare
                // for it.
                if (objectPropertyName == this.PropertyName)
                {
                    continue;
                }

                object value = objectProperty.GetValue();
                if (this._additionalBackup.TryGetValue(objectPropertyName, out var originalValue)
                    && Equals(originalValue, value))
                {
                    this._additionalBackup.Remove(objectPropertyName);
                }
            }
        }

        private async Task<bool> ApplyAdditionalPatchAsync(CancellationToken cancellationToken)
        {
            // Old-value patches come first, so the snapshot patch is applied after them.
            IList<IPatch<Driver>> patches =
                this.GetPatchesToApplyForUndo(this.PatchesInfo);
            // The null-conditional skips a snapshot that was never taken, as well as an empty one.
            if (this._additionalBackup?.Count > 0)
            {
                patches.Add(this.CreateAdditionalPatch());
            }

            await this.ServiceBase.ApplyPatchesAsync(patches, cancellationToken).ConfigureAwait(true);
            return true;
        }

        private IPatch<Driver> CreateAdditionalPatch()
        {
            // Builds one patch for this driver with one Replace for each remaining snapshot entry.
            IPatch<Driver> patch = this._patchFactory.CreatePatch<Driver>(this.UniqueId);
            this._additionalBackup?.ForEach(kv => patch.Replace(kv.Key, kv.Value));
            return patch;
        }

        private async Task TakeAdditionalBackupAsync()
        {
            // The snapshot is taken only once. Later redos keep the trimmed snapshot from the
            // first redo instead of capturing the current state.
            if (this._additionalBackup != null)
            {
                return;
            }

            Driver driver = await this
                .ServiceBase.GetByIdAsync<Driver>(this.UniqueId).ConfigureAwait(true);
            this._additionalBackup = new Dictionary<string, object>();
            List<IProperty> objAsProperties = driver.EnumerateLeafProperties().ToList();
            foreach (IProperty objectProperty in objAsProperties)
            {
                var objectPropertyName = objectProperty.FullName;
                if (objectPropertyName == this.PropertyName)
                {
                    continue;
                }

                object value = objectProperty.GetValue();
                // Binding values are left out, so the extra undo patch never writes them back.
                if (value is BindingValue)
                {
                    continue;
                }

                // Indexer assignment keeps the last value if two leaf properties share a full
                // name, where Add would throw.
                this._additionalBackup[objectPropertyName] = value;
            }
        }

        protected override async Task<bool> RedoOverrideAsync(
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // An InvalidNameException turns the redo into a false result instead of an exception.
            // Any other exception propagates.
            try
            {
                return await this.ApplyPatchAsync(false, cancellationToken).ConfigureAwait(true);
            }
            catch (InvalidNameException)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one patch per patch info on that info's object id, writing back each recorded old
        /// value. Returns null when no infos are given.
        /// </summary>
        protected override IList<IPatch<Driver>> GetPatchesToApplyForUndo(IList<PatchInfo> patchInfos)
        {
            if (patchInfos != null)
            {
                IList<IPatch<Driver>> patchesToApply =
                    new List<IPatch<Driver>>(patchInfos.Count);

                foreach (PatchInfo patchInfo in patchInfos)
                {
                    IPatch<Driver> patch = this._patchFactory.CreatePatch<Driver>(
                        patchInfo.ObjectInfo.UniqueId);
                    foreach (PatchPropertyInfo patchPropertyInfo in patchInfo.PatchPropertyInfos)
                    {
                        patch.Replace(patchPropertyInfo.PropertyInfo.PropertyFullName, patchPropertyInfo.OldValue);
                    }

                    patchesToApply.Add(patch);
                }

                return patchesToApply;
            }

            return null;
        }

        /// <summary>
        /// Same structure as the undo builder, but writes each recorded new value.
        /// </summary>
        protected override IList<IPatch<Driver>> GetPatchesToApplyForRedo(IList<PatchInfo> patchInfos)
        {
            if (patchInfos != null)
            {
                IList<IPatch<Driver>> patchesToApply =
                    new List<IPatch<Driver>>(patchInfos.Count);

                foreach (PatchInfo patchInfo in patchInfos)
                {
                    IPatch<Driver> patch = this._patchFactory.CreatePatch<Driver>(
                        patchInfo.ObjectInfo.UniqueId);
                    foreach (PatchPropertyInfo patchPropertyInfo in patchInfo.PatchPropertyInfos)
                    {
                        patch.Replace(patchPropertyInfo.PropertyInfo.PropertyFullName, patchPropertyInfo.NewValue);
                    }

                    patchesToApply.Add(patch);
                }

                return patchesToApply;
            }

            return null;
        }
    }
}
