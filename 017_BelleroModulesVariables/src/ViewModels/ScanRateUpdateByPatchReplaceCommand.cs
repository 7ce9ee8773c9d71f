/*
 * Undoable rename of scan rates carried out through patches. The base command gets the service,
 * the patch list, and a description built from the name and property name. This type adds the
 * patch factory and a navigation target drawn from the patches themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using static Bellero.Shared.Exceptions;

namespace Bellero.Modules.Variables.ViewModels
{
    internal class ScanRateUpdateByPatchReplaceCommand
        : UpdateByPatchUndoCommand<ScanRate>
    {
        public ScanRateUpdateByPatchReplaceCommand(string name, string propertyName,
            IServiceBase serviceBase, IPatchFactory patchFactory, IList<PatchInfo> patchInfos)
            : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(name, propertyName),
                UndoableAction.Rename)
        {
            // A null patch factory throws here, when the command is constructed.
            PatchFactory = patchFactory ?? throw ArgumentNull(nameof(patchFactory));
        }


        protected override IPatchFactory PatchFactory { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Collects the unique id of every patched object, and the set drops duplicates.
            var nodeIds = PatchesInfo.Select(x => x.ObjectInfo.UniqueId).ToHashSet();
            // The property path comes only from the first property of the first patch, so First
            // throws if either list is empty.
            var propertyPath = PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName;
            return VariableUiHelper.GetScanRateNavigationArgs(nodeIds, propertyPath);
        }

        protected override ObjectType ObjectType => ObjectType.ScanRate;

        protected override void InternalCleanUp()
        {
        }
    }
}
