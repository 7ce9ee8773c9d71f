/*
 * Undoes and redoes the deletion of alarm groups, recorded in a property-object backup. The group
 * name passed in becomes the item description. AddAsync adds groups back with limits ignored.
 * After an undo it selects the last restored group in the alarm explorer, so the user sees it
 * again.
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
    internal sealed class AlarmGroupDeleteCommandByBackup : DeletePropertyObjectUndoCommandByBackup<AlarmGroup>
    {
        private readonly IUIServiceProvider _uiServiceProvider;

        public AlarmGroupDeleteCommandByBackup( IServiceBase serviceBase, string name, PropertyObjectBackupData backupData,
            IUIServiceProvider uiServiceProvider, UndoableAction actionType = UndoableAction.Delete )
            : base( serviceBase, backupData, actionType )
        {
            _uiServiceProvider = uiServiceProvider;
            // ItemDescription is a get-only auto-property, so it can only be assigned here in the
            // constructor.
            ItemDescription = name;
        }

        protected override string ItemDescription { get; }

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

        /// <summary>
        /// Adds groups back with IgnoreLimits set and returns the service task directly.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync( IList<AlarmGroup> models, CancellationToken cancellationToken = default )
        {
            return ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions( AddOperationOption.None ) { IgnoreLimits = true },
                cancellationToken );
        }

        protected override async Task<bool> UndoOverrideAsync( CancellationToken cancellationToken = default )
        {
            // The base undo runs first so the groups are back before selection.
            // ConfigureAwait(true) keeps the view-model call below on the captured context.
            var result = await base.UndoOverrideAsync( cancellationToken ).ConfigureAwait( true );

            var explorerNode = (AlarmExplorerItemViewModel)_uiServiceProvider.Resolve<object>( "AlarmExplorerItemViewModel" );
            // Selects the last id in the backup; with ids [G1, G2], G2 is selected. Last() throws
            // on an empty id list.
            await explorerNode.SelectAlarmGroupNode( PropertyObjectBackupData.Ids.Last() ).ConfigureAwait( true );
            return result;
        }
    }
}
