/*
 * Undoes and redoes property edits on the all-alarms object, applied as patches. The object name
 * shown is a localized "all alarms" text rather than the object's own name. Navigation opens the
 * all-alarms explorer at the first patched object and property. The undo and redo overrides only
 * await the base implementations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Navigation;

namespace Bellero.Modules.AlarmManagement.Undo
{
    internal class AllAlarmUpdateByPatchCommand : UpdateByPatchUndoCommand<AllAlarm>
    {
        /// <summary>
        /// propertyObject.Name is read while building the base arguments, so a null propertyObject
        /// throws before the body runs.
        /// </summary>
        public AllAlarmUpdateByPatchCommand( PropertyObject propertyObject, IServiceBase serviceBase, string propertyName,
            IList<PatchInfo> patchesInfo, IPatchFactory patchFactory,
            UndoableAction actionType = UndoableAction.Edit )
            : base( serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo( propertyObject.Name, propertyName ), actionType )
        {
            // Stored as given, with no null check.
            PatchFactory = patchFactory;
        }

        protected override IPatchFactory PatchFactory { get; }

        /// <summary>
        /// Looked up on every read, so it follows the localization provider's current text.
        /// </summary>
        protected override string ObjectName =>
            LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Alarm.Localization",
                "TXT_ALARM_ALLALARMS" );

        /// <summary>
        /// First() throws if there are no patches, or if the first patch has no property infos.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationComposer.GetNavigationArgs( "AllAlarmExplorer", ObjectType.AllAlarm,
                PatchesInfo.First().ObjectInfo.UniqueId,
                PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName );

        protected override ObjectType ObjectType => ObjectType.AllAlarm;

        protected override async Task<bool> UndoOverrideAsync( CancellationToken cancellationToken = default )
        {
           // Awaits the base undo with ConfigureAwait(true) and passes its result through
           // unchanged.
           return await base.UndoOverrideAsync( cancellationToken ).ConfigureAwait( true );
        }

        protected override async Task<bool> RedoOverrideAsync( CancellationToken cancellationToken = default )
        {
            // Awaits the base redo with ConfigureAwait(true) and passes its result through
            // unchanged.
            return await base.RedoOverrideAsync( cancellationToken ).ConfigureAwait( true );
        }

        protected override void InternalCleanUp()
        {
        }
    }
}
