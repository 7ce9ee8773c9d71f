using System.Collections.Generic;
using Domain.Core.AccessoryManagement;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Domain.Core.Common;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    /// <summary>
    /// Update Command for <see cref="Accessory"/>. It's given a list of <see cref="PatchInfo"/> that where applied to the object. These patches are reversed when the command is undone.
    /// </summary>
    public class AccessoryUpdateCommand : UpdateByPatchUndoCommand<Accessory>
    {
        /// <summary>
        /// The base receives the patches already applied to the accessory and reverses them on
        /// undo; every edit made through this command is recorded as a target edition.
        /// </summary>
        public AccessoryUpdateCommand(string name, string propertyName, string objectName, IServiceBase serviceBase, IList<PatchInfo> patchesInfo, IPatchFactory patchFactory) :
        base(serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo(name, propertyName), UndoableAction.TargetEdition)
        {
            PatchFactory = patchFactory;
            ObjectName = objectName;
        }

        protected override string ObjectName { get; }

        protected override IPatchFactory PatchFactory { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The view to open is derived from the patches themselves, so the interface lands on
            // the edited accessory part.
            return AccessoryViewModelHelper.GetPatchNavigationArgs(PatchesInfo);
        }

        protected override ObjectType ObjectType => ObjectType.Accessory;

        protected override void InternalCleanUp()
        {
        }
    }
}
