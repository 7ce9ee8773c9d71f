/*
 * Undo command for removing equipment from a driver, restored from backup data. It keeps the last
 * backed-up id and the given driver id, so navigation after undo or redo opens that equipment
 * under its driver.
 */
namespace Bellero.Modules.SystemArchitecture.Undo
{
    using System;
    using System.Linq;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Shared;
    using Domain.Core.Common;
    using Domain.Core.SystemArchitecture;

    public class EquipmentDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Equipment>
    {
        private readonly string _viewKey;
        private readonly Guid _equipmentId;
        private readonly Guid _driverId;

        public EquipmentDeleteCommand(
            string viewKey,
            IServiceBase serviceBase,
            Guid driverId,
            PropertyObjectBackupData propertyObjectBackupData,
            string itemNameIfOneItem)
            : base(serviceBase, propertyObjectBackupData, UndoableAction.RemoveChild)
        {
            // Checked here because the backup's ids are read below. The base constructor has
            // already been called with the same object by this point.
            if (propertyObjectBackupData == null)
            {
                throw new ArgumentNullException(nameof(propertyObjectBackupData));
            }

            this._viewKey = viewKey;
            this.ItemDescription = itemNameIfOneItem;
            // When several objects are backed up, only the last id is used for navigation. An
            // empty id list gives Guid.Empty.
            this._equipmentId = propertyObjectBackupData.Ids.LastOrDefault();
            this._driverId = driverId;
        }

        protected override string ItemDescription { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs(this._viewKey, ObjectType.Equipment, this._equipmentId, parentUniqueId: this._driverId);
        }

        protected override ObjectType ObjectType => ObjectType.Equipment;

        protected override void InternalCleanUp()
        {
        }
    }
}
