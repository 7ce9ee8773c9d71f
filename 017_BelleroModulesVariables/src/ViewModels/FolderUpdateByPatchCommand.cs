/*
 * Undo/redo command for a patch-based property change on a variable folder, built on the generic
 * UpdateByPatchUndoCommand base. The base receives the patch infos and a description made from an
 * empty object name and the property name, while this class supplies the patch factory, folder
 * name and object type. It adds navigation to the folder and runs redo through the
 * application-limit handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    internal class FolderUpdateByPatchCommand : UpdateByPatchUndoCommand<VariableFolder>
    {
        private readonly Guid _folderId;

        public FolderUpdateByPatchCommand(
            Guid folderId,
            string folderName, 
            string propertyName, 
            IServiceBase serviceBase, 
            IPatchFactory patchFactory, 
            IList<PatchInfo> patchInfos)
            : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(string.Empty, propertyName), UndoableAction.UpdateByPatch)
        {
            ObjectName = folderName;
            _folderId = folderId;
            PatchFactory = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        protected override string ObjectName { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigation targets the one folder id and the full property name of the first
            // property in the last patch info; an empty patch list makes Last throw.
            return VariableUiHelper.GetFolderNavigationArgs(new List<Guid> {_folderId}, PatchesInfo.Last().PatchPropertyInfos.First().PropertyInfo.PropertyFullName);
        }

        protected override ObjectType ObjectType => ObjectType.VariableFolder;

        protected override void InternalCleanUp() { }
        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // The base class redo runs inside VariableUiHelper.HandleApplicationLimitAsync.
            return VariableUiHelper.HandleApplicationLimitAsync(
                async () => await base.RedoOverrideAsync(cancellationToken));
        }
    }
}
