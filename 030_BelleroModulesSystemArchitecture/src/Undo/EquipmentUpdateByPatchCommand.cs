/*
 * Undo command for property changes on equipment, applied as patches. Undo writes the recorded old
 * values and redo writes the new ones, one patch per patch info. Unlike the driver variant, no
 * snapshot of other properties is taken. The equipment's parent id, its id and the edited property
 * name are captured at construction for navigation.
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
    using Bellero.Shared.Extensions;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.SystemArchitecture;

    internal class EquipmentUpdateByPatchCommand : UpdateByPatchUndoCommand<Equipment>
    {
        private readonly Guid? _driverId;
        private readonly Guid _equipmentId;
        private readonly string _viewKey;
        private readonly string _propertyName;
        private readonly IPatchFactory _patchFactory;

        /// <summary>
        /// equipment must not be null. Its Name is read while calling the base constructor, before
        /// any field here is set.
        /// </summary>
        public EquipmentUpdateByPatchCommand(
			string viewKey,
            Equipment equipment,
            string propertyName,
            IServiceBase serviceBase,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos)
            : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(equipment.Name, propertyName), UndoableAction.PropertyValueChange)
        {
            // Ids are copied out at construction, so navigation always uses the values the
            // equipment had when the command was created.
            this._driverId = equipment.ParentId;
            this._equipmentId = equipment.UniqueId;
            this._viewKey = viewKey;
            this._propertyName = propertyName;
            this._patchFactory = patchFactory;
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Opens the equipment view focused on this equipment and the edited property, under
            // its driver.
            return NavigationHelper.GetNavigationArgs(
                this._viewKey,
                ObjectType.Equipment,
                this._equipmentId,
                propertyFullName: this._propertyName,
                parentUniqueId: this._driverId);
        }

        protected override ObjectType ObjectType => ObjectType.Equipment;

        /// <summary>
        /// Adds further property changes to the first patch info so they are undone and redone
        /// together. Does nothing when there are no patch infos.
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

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // An InvalidNameException during redo becomes a false result. Other exceptions
            // propagate.
            try
            {
                return await this.ConcreteRedoAsync(cancellationToken).ConfigureAwait(true);
            }
            catch (InvalidNameException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads patchInfos.Count up front, so patchInfos must not be null. Each patch info becomes
        /// one patch on its object id that holds every old value.
        /// </summary>
        protected override IList<IPatch<Equipment>> GetPatchesToApplyForUndo(IList<PatchInfo> patchInfos)
        {
            IList<IPatch<Equipment>> patchesToApply =
                new List<IPatch<Equipment>>(patchInfos.Count);

            foreach (PatchInfo patchInfo in patchInfos)
            {
                IPatch<Equipment> patch = this._patchFactory.CreatePatch<Equipment>(patchInfo.ObjectInfo.UniqueId);
                foreach (PatchPropertyInfo patchPropertyInfo in patchInfo.PatchPropertyInfos)
                {
                    patch.Replace(patchPropertyInfo.PropertyInfo.PropertyFullName, patchPropertyInfo.OldValue);
                }

                patchesToApply.Add(patch);
            }

            return patchesToApply;
        }

        /// <summary>
        /// Same structure as the undo builder, but writes each recorded new value.
        /// </summary>
        protected override IList<IPatch<Equipment>> GetPatchesToApplyForRedo(IList<PatchInfo> patchInfos)
        {
            IList<IPatch<Equipment>> patchesToApply =
                new List<IPatch<Equipment>>(patchInfos.Count);

            foreach (PatchInfo patchInfo in patchInfos)
            {
                IPatch<Equipment> patch = this._patchFactory.CreatePatch<Equipment>(patchInfo.ObjectInfo.UniqueId);
                foreach (PatchPropertyInfo patchPropertyInfo in patchInfo.PatchPropertyInfos)
                {
                    patch.Replace(patchPropertyInfo.PropertyInfo.PropertyFullName, patchPropertyInfo.NewValue);
                }

                patchesToApply.Add(patch);
            }

            return patchesToApply;
        }
    }
}
