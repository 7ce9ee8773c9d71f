/*
 * Edits local variable properties as an undoable command built on the generic patch-based undo
 * command. It supplies the patch factory, the navigation target for the screen's local variables
 * and the module descriptions, and it wraps the inherited redo in the local-variable
 * application-limit handler. The variable and property names are used only in the description info
 * passed to the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign
{
    internal class UpdateByPatchCommand : UpdateByPatchUndoCommand<LocalVariable>
    {
        private readonly Guid _screenId;

        public UpdateByPatchCommand(string variableName, string propertyName, IServiceBase serviceBase, IPatchFactory patchFactory,
            IList<PatchInfo> patchInfos, Guid screenId) : base(serviceBase, patchInfos, new UpdateByPatchDescriptionInfo(variableName, propertyName), UndoableAction.Edit)
        {
            // PatchFactory is a getter-only property, so this constructor is the only place it can
            // be set.
            PatchFactory = patchFactory;
            _screenId = screenId;
        }

        protected override IPatchFactory PatchFactory { get; }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigates to all patched objects and focuses the property of the first patch's first
            // property info; PatchesInfo and its PatchPropertyInfos must not be empty.
            return NavigationHelper.GetLocalVariableNavigationArgs(_screenId, PatchesInfo.Select(x => x.ObjectInfo.UniqueId).ToList(), PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName);
        }

        protected override ObjectType ObjectType => ObjectType.LocalVariable;

        /// <summary>
        /// This class holds no temporary folders or files, so there is nothing to delete.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        protected override Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            return LocalVariableHelper.HandleApplicationLimitAsync(async () =>
            {
                return await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
            });
        }

        protected override string ModuleDescriptionSingular => LocalVariableHelper.GetModuleDescriptionSingular();

        protected override string ModuleDescriptionPlural => LocalVariableHelper.GetModuleDescriptionPlural();
    }
}
