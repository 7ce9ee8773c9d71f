/*
 * Undoes and redoes property edits on an alarm group, applied as patches. The description is built
 * from the group's name and the edited property name. Navigation goes to the group explorer and
 * focuses the first patched object and its first patched property.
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
    internal sealed class AlarmGroupUpdateByPatchUndoCommand : UpdateByPatchUndoCommand<AlarmGroup>
    {
        /// <summary>
        /// propertyObject is dereferenced while building the base arguments, so a null one throws
        /// NullReferenceException before the body runs.
        /// </summary>
        public AlarmGroupUpdateByPatchUndoCommand( PropertyObject propertyObject, IServiceBase serviceBase, string propertyName,
                                                                     IList<PatchInfo> patchesInfo, IPatchFactory patchFactory,
                                                                     UndoableAction actionType = UndoableAction.Edit )
            : base( serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo( propertyObject.Name, propertyName ), actionType )
        {
            // Stored without a null check.
            PatchFactory = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Uses only the first patch and its first property. First() throws if either list is
        /// empty.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationComposer.GetNavigationArgs( "AlarmGroupExplorer", ObjectType.AlarmGroup,
                PatchesInfo.First().ObjectInfo.UniqueId, PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName );

        protected override ObjectType ObjectType => ObjectType.AlarmGroup;

        protected override void InternalCleanUp()
        {
        }
    }
}
