/*
 * Undo command for pasting user-defined types, with the subtype fixed at construction as Array or
 * Structure from the first model. Labels and the navigation target follow that subtype, and object
 * names can be prefixed with a parent name. After a new paste that has parents, the selection
 * moves to the parent rows. Redo runs inside the application-limit handler. The first successful
 * redo snapshots the UDT variables for the pasted ids, and each later successful redo writes the
 * variables from that snapshot back through the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableTypePasteCommand : AddPropertyObjectUndoCommandByBackup<VariableType>
    {
        private readonly string _parentName;
        private readonly string _udtSubType;
        /// <summary>
        /// This stays null until the first successful redo creates the snapshot; later redos reuse
        /// it instead of taking a new one.
        /// </summary>
        private BackupProvider _variableBackupProvider;

        public VariableTypePasteCommand(IServiceBase serviceBase, IList<VariableType> models, VariableTypeBackupData backupData, UndoableAction action = UndoableAction.Add, string parentName = null)
            : base(serviceBase, models, backupData, action)
        {
            _parentName = parentName;
            // First() throws on an empty list, so at least one model is required. Only the first
            // model decides the subtype, and anything that is not an array counts as a structure.
            _udtSubType = models.First().IsUdtArray ? "Array" : "Structure";
        }

        protected override string ModuleDescriptionSingular
        {
            get
            {
                return _udtSubType == "Array"
                    ? VariableUiHelper.GetLocalizedText("ARRAY", "Bellero.Variable.Localization")
                    : VariableUiHelper.GetLocalizedText("STRUCTURE", "Bellero.Variable.Localization");
            }
        }

        protected override string ModuleDescriptionPlural =>
            _udtSubType == "Array"
            ? VariableUiHelper.GetLocalizedText("ARRAYS", "Bellero.Variable.Localization")
            : VariableUiHelper.GetLocalizedText("STRUCTURES", "Bellero.Variable.Localization");

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            var viewKey = _udtSubType == "Array" ? "UdtArrayEditor" : "UdtStructureEditor";
            return VariableUiHelper.GetUdtNavigationArgs(viewKey);
        }

        /// <summary>
        /// Reported as Variable.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.Variable;

        /// <summary>
        /// The base redo result is returned unchanged. The variable snapshot or restore happens
        /// only when that result is true.
        /// </summary>
        protected override Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            return VariableUiHelper.HandleApplicationLimitAsync(async () =>
            {
                var result = await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true);

                if (result)
                {
                    if (_variableBackupProvider != null)
                    {
                        // The variables are rebuilt from the stored snapshot and written back
                        // through UpdateRangeAsync.
                        var variables = await _variableBackupProvider.DeserializePropertyObjectsAsync<Variable>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
                        await ServiceBase.UpdateRangeAsync(variables, null, cancellationToken).ConfigureAwait(true);
                    }
                    else
                    {
                        // This relies on BackupData being a VariableTypeBackupData and ServiceBase
                        // implementing IVariableService; otherwise the cast throws.
                        var variableBackupProvider = await VariableUiHelper.CreateUdtVariablesBackupAsync(((VariableTypeBackupData)BackupData).Ids, (IVariableService)ServiceBase, cancellationToken).ConfigureAwait(true);
                        _variableBackupProvider = variableBackupProvider;
                    }
                }

                return result;
            });
        }

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// For example, parent "Motor" and model name "Speed" give "Motor.Speed". A null or empty
        /// parent name gives the base name alone.
        /// </summary>
        protected override string GetObjectName(VariableType model)
        {
            if (!string.IsNullOrEmpty(_parentName))
            {
                return _parentName + "." + base.GetObjectName(model);
            }

            return base.GetObjectName(model);
        }

        protected override ObjectSelectionArg PrepareSelectionArgs(ChangeType changeType, ChangeInfoCollection changes)
        {
            var selectionArgs = base.PrepareSelectionArgs(changeType, changes);

            // For a new paste with parents, the changed ids are replaced by the parent ids so the
            // parent rows get selected. Other change types keep the base selection.
            if (changeType == ChangeType.New && selectionArgs.ParentIds.Any())
            {
                selectionArgs.ChangedIds.Clear();
                selectionArgs.ChangedIds.AddRange(selectionArgs.ParentIds);
            }

            return selectionArgs;
        }
    }
}
