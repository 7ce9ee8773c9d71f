/*
 * Undoable deletion of scan rates that works from a backup of the deleted objects. The base
 * command gets the service, the backup and the action type. This type supplies the singular and
 * plural labels, the navigation target and the object type. It also supplies the step that adds
 * backed-up scan rates through the service in one range call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using Bellero.UI.Shared;

namespace Bellero.Modules.Variables.ViewModels
{
    public class ScanRateDeleteCommand : DeletePropertyObjectUndoCommandByBackup<ScanRate>
    {
        public ScanRateDeleteCommand(IServiceBase serviceBase,
            string objectName, PropertyObjectBackupData backupData, UndoableAction actionType = UndoableAction.Delete)
            : base(serviceBase, backupData, actionType)
        {
            // The caller's object name becomes the item description and is stored as given.
            ItemDescription = objectName;
        }

        protected override string ItemDescription { get; }

        protected override string ModuleDescriptionSingular => VariableUiHelper.GetLocalizedText("DCLM_SCAN_RATE_LABEL", "Bellero.Variable.Localization");

        protected override string ModuleDescriptionPlural => VariableUiHelper.GetLocalizedText("TAB_SCAN_RATE_TITLE", "Bellero.Variable.Localization");

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigation passes null for both arguments, so no scan rate ids and no property path
            // are given.
            return VariableUiHelper.GetScanRateNavigationArgs(null, null);
        }

        protected override ObjectType ObjectType => ObjectType.ScanRate;

        protected override void InternalCleanUp()
        {
        }

        protected override Task<ChangeInfoCollection> AddAsync(
            IList<ScanRate> models,
            CancellationToken cancellationToken = default)
        {
            // Adds all models in one range call with no add option and with limits ignored.
            return ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions(AddOperationOption.None) { IgnoreLimits = true },
                cancellationToken);
        }
    }
}
