/*
 * Specializes the backup-based add undo command for scan rates. It adds no state or behaviour of
 * its own and only supplies the scan-rate details the base class asks for: localized singular and
 * plural labels, the navigation arguments for the scan rate view, and the ScanRate object type.
 */
using System.Collections.Generic;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class ScanRatePasteCommand : AddPropertyObjectUndoCommandByBackup<ScanRate>
    {
        public ScanRatePasteCommand(IServiceBase serviceBase, IList<ScanRate> models, PropertyObjectBackupData backupData, UndoableAction action) : base(serviceBase, models, backupData, action)
        {
        }

        /// <summary>
        /// The singular and plural labels come from different keys in the same resource set: a
        /// field label for one item and a tab title for several.
        /// </summary>
        protected override string ModuleDescriptionSingular => VariableUiHelper.GetLocalizedText("DCLM_SCAN_RATE_LABEL", "Bellero.Variable.Localization");
        protected override string ModuleDescriptionPlural => VariableUiHelper.GetLocalizedText("TAB_SCAN_RATE_TITLE", "Bellero.Variable.Localization");
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return VariableUiHelper.GetScanRateNavigationArgs();
        }

        protected override ObjectType ObjectType => ObjectType.ScanRate;

        /// <summary>
        /// Left empty because this command holds nothing beyond what the base class manages.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }
    }
}
