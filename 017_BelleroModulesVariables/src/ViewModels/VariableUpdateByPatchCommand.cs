/*
 * Undo/redo command for a patch change to variables, built on UpdateByPatchUndoCommand, which
 * receives the patch infos and a description made from the variable and property names. This class
 * adds the folder and optional root parent used for navigation, the affected ids and the patch
 * factory. It wraps the base redo in the application-limit handler. Unlike the backup-based
 * command it keeps no snapshots, and InternalCleanUp has nothing to release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    internal class VariableUpdateByPatchCommand : UpdateByPatchUndoCommand<Variable>
    {
        private readonly FolderIdentifier _folder;
        private readonly Guid? _rootParentId;
        private readonly IList<Guid> _variableIds; // Store affected variable IDs

        public VariableUpdateByPatchCommand(
            string variableName,
            string propertyName,
            IServiceBase serviceBase,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos,
            FolderIdentifier folder,
            Guid? rootParentId)
            : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(variableName, propertyName), UndoableAction.UpdateByPatch)
        {
            _folder = folder;
            _rootParentId = rootParentId;
            PatchFactory = patchFactory;
            // The affected ids are the patch infos' object ids in patch order, returned as
            // ChangedIds.
            _variableIds = patchInfos.Select(x => x.ObjectInfo.UniqueId).ToList();
        }

        /// <summary>
        /// Same as the first constructor but without a root parent, so _rootParentId stays null and
        /// navigation gets no root parent.
        /// </summary>
        public VariableUpdateByPatchCommand(
            string variableName,
            string propertyName,
            IServiceBase serviceBase,
            IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos,
            FolderIdentifier folder)
            : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(variableName, propertyName), UndoableAction.UpdateByPatch)
        {
            _folder = folder;
            PatchFactory = patchFactory;
            _variableIds = patchInfos.Select(x => x.ObjectInfo.UniqueId).ToList();
        }

        protected override IPatchFactory PatchFactory { get; }

        protected override ObjectType ObjectType => ObjectType.Variable;

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The folder id is passed as null when no folder was given.
            return VariableUiHelper.GetVariablePatchNavigationArgs(PatchesInfo, _rootParentId, _folder?.FolderId);
        }

        protected override void InternalCleanUp() { }
        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // The base class redo runs inside VariableUiHelper.HandleApplicationLimitAsync, as in
            // the other variable commands.
            return VariableUiHelper.HandleApplicationLimitAsync(
                async () => await base.RedoOverrideAsync(cancellationToken));
        }

        protected override ICollection<Guid> ChangedIds => _variableIds;
    }
}
