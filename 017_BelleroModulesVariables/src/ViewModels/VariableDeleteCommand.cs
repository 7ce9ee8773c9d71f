/*
 * Undoable deletion of variables that works from a backup. The base command gets the service, the
 * backup and the action. This type supplies the labels, the step that adds backed-up variables in
 * one range call, and the ids reported as changed. It also builds a navigation target from the
 * first backed-up id and the folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared;

namespace Bellero.Modules.Variables.ViewModels
{
    public class VariableDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Variable>
    {
        /// <summary>
        /// Used only for navigation. When it is null, a null folder id is passed.
        /// </summary>
        private readonly FolderIdentifier _folder;
        public VariableDeleteCommand(IServiceBase serviceBase,
            PropertyObjectBackupData propertyObjectBackupData,
            string itemNameIfOneItem, FolderIdentifier folder, UndoableAction undoableAction = UndoableAction.Delete)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            _folder = folder;
            // Stored as given and used as the item description.
            ItemDescription = itemNameIfOneItem;
        }

        protected override string ItemDescription { get; }

        protected override string ModuleDescriptionSingular => VariableUiHelper.GetLocalizedText("TXT_VARIABLE_VARIABLE", "Bellero.Variable.Localization");

        protected override string ModuleDescriptionPlural => VariableUiHelper.GetLocalizedText("TXT_VARIABLES_UNIVERSE", "Bellero.Variable.Localization");

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The id is null when the backup or its id list is null, and an empty list yields the
            // default Guid. With ids [a, b], only a is used.
            var variableId = PropertyObjectBackupData?.Ids?.FirstOrDefault();
            return VariableUiHelper.GetVariableNavigationArgs(variableId, null, _folder?.FolderId);
        }

        protected override ObjectType ObjectType => ObjectType.Variable;

        protected override void InternalCleanUp()
        {
        }

        protected override Task<ChangeInfoCollection> AddAsync(
            IList<Variable> models,
            CancellationToken cancellationToken = default)
        {
            // Adds all models in one range call with no add option and with limits ignored, as in
            // the scan rate delete command.
            return ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions(AddOperationOption.None) { IgnoreLimits = true },
                cancellationToken);
        }

        /// <summary>
        /// Read from the backup on each access, so the changed ids are exactly the backed-up ids.
        /// </summary>
        protected override ICollection<Guid> ChangedIds => PropertyObjectBackupData.Ids;
    }
}
