/*
 * Undoes and redoes the addition of alarm groups using a property-object backup, and supplies the
 * labels, object type and explorer view that the shared base command uses. After a redo it finds
 * the alarm explorer view model and selects the last restored group, so the tree shows the result.
 * GetAddedIdsFromChangeCollection narrows a service change set to the ids of newly added alarm
 * groups and drops other object types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Navigation;
using Bellero.Modules.AlarmManagement.ViewModels.Explorer;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.AlarmManagement.Undo
{
    internal sealed class AddAlarmGroupUndoCommandByBackup : AddPropertyObjectUndoCommandByBackup<AlarmGroup>
    {
        /// <summary>
        /// Resolves the explorer view model after a redo; it is not used during construction.
        /// </summary>
        private readonly IUIServiceProvider _uiServiceProvider;

        public AddAlarmGroupUndoCommandByBackup( IServiceBase serviceBase, IList<AlarmGroup> models, PropertyObjectBackupData backupData,
           IUIServiceProvider uiServiceProvider, UndoableAction actionType = UndoableAction.Add )
            : base( serviceBase, models, backupData, actionType )
        {
            _uiServiceProvider = uiServiceProvider;
        }

        protected override string ModuleDescriptionSingular => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.Alarm.Localization",
            "BTN_ADDGROUP1_LABEL" );

        protected override string ModuleDescriptionPlural => LocalizationTextProvider.Default.GetLocalizedText(
            "Bellero.Alarm.Localization",
            "TXT_ALARMGROUPS" );

        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
             NavigationComposer.GetNavigationArgs( "AlarmGroupExplorer" );

        protected override ObjectType ObjectType => ObjectType.AlarmGroup;

        protected override void InternalCleanUp()
        {
        }

        protected override async Task<bool> RedoCoreAsync( CancellationToken cancellationToken = default )
        {
            // The base redo runs first so the groups exist before they are selected.
            // ConfigureAwait(true) resumes on the captured context for the view-model call that
            // follows.
            var result = await base.RedoCoreAsync( cancellationToken ).ConfigureAwait( true );

            // The view model is looked up by string key and cast, so a registration of another
            // type would throw InvalidCastException here.
            var explorerNode = (AlarmExplorerItemViewModel)_uiServiceProvider.Resolve<object>( "AlarmExplorerItemViewModel" );

            // Selects the last backed-up id: with Ids [A, B, C], group C is selected. Last()
            // throws if the backup holds no ids.
            await explorerNode.SelectAlarmGroupNode( PropertyObjectBackupData.Ids.Last() ).ConfigureAwait( true );

            // The base redo result is returned as is; selection does not change it.
            return result;
        }

        protected override IList<Guid> GetAddedIdsFromChangeCollection( ChangeInfoCollection changes )
        {
            // A null change set yields null rather than an empty list.
            if( changes == null )
            {
                return null;
            }

            var subChanges = changes.GetChanges( ChangeType.AddNew );

            if( subChanges == null )
            {
                return null;
            }

            // Keeps only AddNew entries for alarm groups: a set that adds two groups and one alarm
            // yields the two group ids.
            return subChanges.Where( x => x.ObjectType == ObjectType.AlarmGroup ).Select( i => i.ObjectId ).ToList();
        }
    }
}
