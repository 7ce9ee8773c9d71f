/*
 * Undo entry for patch edits of the system-error group. The factory given to the constructor is
 * exposed through PatchFactory, and navigation after an undo or redo targets the system-error
 * explorer at the first patch's object and property.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Navigation;

namespace Bellero.Modules.AlarmManagement.Undo
{
    /// <summary>
    /// Undo/redo command for edits to the system-error group, applied as patches; undo and redo open the system-error
    /// explorer at the edited property.
    /// </summary>
    internal sealed class SystemErrorUpdateByPatchCommand : UpdateByPatchUndoCommand<SystemErrorGroup>
    {
        /// <summary>
        /// The undo description is built from the object's name and the edited property name.
        /// </summary>
        public SystemErrorUpdateByPatchCommand( PropertyObject propertyObject, IServiceBase serviceBase, string propertyName,
            IList<PatchInfo> patchesInfo, IPatchFactory patchFactory, UndoableAction actionType = UndoableAction.Edit )
            : base( serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo( propertyObject.Name, propertyName ), actionType )
        {
            PatchFactory = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Reads the first patch's first property info alone, so any later patches do not affect
        /// where navigation lands; the list and that patch must not be empty.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationComposer.GetNavigationArgs( ViewKeys.SystemErrorExplorer, ObjectType.SystemErrorGroup,
                PatchesInfo.First().ObjectInfo.UniqueId,
                PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName );

        protected override ObjectType ObjectType => ObjectType.SystemErrorGroup;
    }
}
