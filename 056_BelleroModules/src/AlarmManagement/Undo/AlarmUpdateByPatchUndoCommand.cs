/*
 * Undoes and redoes property edits on a single alarm, applied as patches. The alarm's id and group
 * id are copied from the model at construction, and navigation uses them together with the owner
 * view and the first patched property. Both the description's object name and ObjectName are
 * empty, so no alarm name appears in the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Navigation;
using Bellero.Shared;

namespace Bellero.Modules.AlarmManagement.Undo
{
    internal class AlarmUpdateByPatchUndoCommand : UpdateByPatchUndoCommand<AlarmObject>
    {
        private readonly AlarmChangeOwnerView _alarmChangeOwnerView;
        private readonly Guid _alarmGroupId;
        private readonly Guid _uniqueId;

        /// <summary>
        /// The base constructor reads no model fields, so a null model only fails at the check in
        /// the body.
        /// </summary>
        public AlarmUpdateByPatchUndoCommand( IServiceBase serviceBase, AlarmObject model, IList<PatchInfo> patchesInfo, string propertyName,
                                              IPatchFactory patchFactory, AlarmChangeOwnerView alarmChangeOwnerView, UndoableAction actionType = UndoableAction.Edit )
            : base( serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo( string.Empty, propertyName ), actionType )
        {
            _alarmChangeOwnerView = alarmChangeOwnerView;
            // patchFactory is checked before model, so if both are null the patchFactory error is
            // reported.
            PatchFactory = patchFactory ?? throw Exceptions.ArgumentNull( nameof( patchFactory ) );
            if( model == null ) throw Exceptions.ArgumentNull( nameof( model ) );
            // Ids are copied now, so later navigation does not read the model again.
            _uniqueId = model.UniqueId;
            _alarmGroupId = model.AlarmGroupId;
        }

        protected override string ObjectName => string.Empty;

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Targets exactly one alarm, this one, inside its group. The property comes from the first
        /// property of the first patch, and First() throws if either list is empty.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
             NavigationComposer.GetNavigationArgs(
                _alarmChangeOwnerView,
                ObjectType.AlarmObject,
                new[] { _uniqueId },
                _alarmGroupId,
                PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName );

        protected override ObjectType ObjectType => ObjectType.AlarmObject;

        protected override void InternalCleanUp()
        {
        }
    }
}
