/*
 * Supplies the accessory-specific parts of an undoable add whose generic work is done by
 * AddPropertyObjectUndoCommandByBackup. The base class receives the service, the added Accessory
 * models and the backup data, and takes from this class the navigation arguments, the object type
 * and the singular and plural display names.
 */
using System.Collections.Generic;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.SystemArchitecture.Localization;
using Domain.Core.AccessoryManagement;
using Domain.Core.Common;
using LocalizedStrings = Bellero.SystemArchitecture.Localization.LocalizedStrings;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    internal sealed class AccessoryAddCommand :
        AddPropertyObjectUndoCommandByBackup<Accessory>
    {
        public AccessoryAddCommand(
            IServiceBase serviceBase, IList<Accessory> models,
            PropertyObjectBackupData backupData, UndoableAction actionType = UndoableAction.None)
            : base(serviceBase, models, backupData, actionType)
        {
        }

        /// <summary>
        /// Uses the same AccessoryViewModelHelper call as AccessoryDeleteCommand, so add and delete
        /// commands navigate with identical arguments.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return AccessoryViewModelHelper.GeNavigationArgs();
        }

        protected override ObjectType ObjectType => ObjectType.Accessory;

        /// <summary>
        /// Left empty because this command keeps no state of its own beyond what it passes to the
        /// base constructor.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        protected override string ModuleDescriptionSingular => LocalizedStrings.ACCESSORY;

        protected override string ModuleDescriptionPlural => LocalizedStrings.ACCESSORIES;
    }
}
