/*
 * Undo command for adding one or more equipment objects, restored from backup data. The base class
 * does the adding and removing. This subclass supplies the localized labels and the object type.
 * It also supplies how the added ids are read from a change collection, and the view to open
 * afterwards, which targets the last equipment in the list and its parent.
 */
namespace Bellero.Modules.SystemArchitecture.Undo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Domain.Core.Common;
    using Domain.Core.SystemArchitecture;

    internal class AddEquipmentsWithBackupCommand : AddPropertyObjectUndoCommandByBackup<Equipment>
    {
        private readonly string _viewKey;
        private readonly IList<Equipment> _models;

        public AddEquipmentsWithBackupCommand(
            string viewKey,
            IServiceBase serviceBase,
            IList<Equipment> models,
            PropertyObjectBackupData backupData)
            : base(serviceBase, models, backupData, UndoableAction.AddChild)
        {
            this._viewKey = viewKey;
            this._models = models;
        }

        protected override string ModuleDescriptionSingular => Bellero.SystemArchitecture.Localization.LocalizedStrings.ADDEQUIPMENT;

        protected override string ModuleDescriptionPlural => Bellero.SystemArchitecture.Localization.LocalizedStrings.EQUIPMENTS;

        /// <summary>
        /// Takes the id of each change marked as added. If GetChanges returns null, the
        /// null-conditional passes null on rather than an empty list.
        /// </summary>
        protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
        {
            IReadOnlyCollection<ChangeInfo> changeInfos = changes.GetChanges(ChangeType.Added);
            return changeInfos?.Select(i => i.ObjectId).ToList();
        }

        /// <summary>
        /// Focuses the last equipment in the list under its parent. An empty list makes both ids
        /// null.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetNavigationArgs(
                this._viewKey,
                ObjectType.Equipment,
                this._models.LastOrDefault()?.UniqueId,
                parentUniqueId: this._models.LastOrDefault()?.ParentId);
        }

        protected override ObjectType ObjectType => ObjectType.Equipment;

        protected override void InternalCleanUp()
        {
        }
    }
}
