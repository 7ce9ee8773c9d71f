/*
 * Undoes and redoes the deletion or cut of alarms, recorded in a property-object backup. The group
 * id, owner view and display name are passed in, because the alarms no longer exist when the
 * description and navigation target are needed. AddAsync adds models back through the service and
 * asks it to ignore limits, so restoring deleted alarms is not refused on that ground.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Alarm.Localization;
using Bellero.Core.Annotations;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Navigation;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;

namespace Bellero.Modules.AlarmManagement.Undo
{
    public class AlarmDeleteCommand : DeletePropertyObjectUndoCommandByBackup<AlarmObject>
    {
        private readonly AlarmChangeOwnerView _alarmChangeOwnerView;
        private readonly Guid _alarmGroupId;
        /// <summary>
        /// Name shown in the single-item description. It is kept as given, including null.
        /// </summary>
        private readonly string _objectName;

        public AlarmDeleteCommand( IServiceBase serviceBase, Guid alarmGroupId,
                                                    [NotNull] PropertyObjectBackupData propertyObjectBackupData, AlarmChangeOwnerView alarmChangeOwnerView,
                                                    string objectName, UndoableAction undoableAction )
            : base( serviceBase, propertyObjectBackupData, undoableAction )
        {
            _alarmGroupId = alarmGroupId;
            _alarmChangeOwnerView = alarmChangeOwnerView;
            // Rejects a null backup with ArgumentNullException; the base constructor has already
            // received it by this point.
            if( propertyObjectBackupData == null ) throw new ArgumentNullException( nameof( propertyObjectBackupData ) );
            
            _objectName = objectName;
        }

        protected override string ModuleDescriptionSingular =>
            LocalizationTextProvider.Default.GetLocalizedText( "Bellero.Alarm.Localization", LocalizedStrings.Alarm );

        protected override string ModuleDescriptionPlural =>
            LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Alarm.Localization",
                LocalizedStrings.TXT_ALARMS_UNIVERSE );

        /// <summary>
        /// Passes no object type or ids, only the owner view and group id, so navigation opens the
        /// group rather than particular alarms.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationComposer.GetNavigationArgs( _alarmChangeOwnerView, null, null, _alarmGroupId );

        protected override ObjectType ObjectType => ObjectType.AlarmObject;

        public override string CommandDescription => GetDescription();

        private string GetDescription()
        {
            // Wording depends on the number of backed-up ids, not on a live model list. One id
            // gives the cut or remove label, the singular text and the stored name.
            if( PropertyObjectBackupData.Ids.Count == 1 )
            {
                var actionKey = UndoActionType == UndoableAction.Cut
                    ? "BTN_CUT_LABEL"
                    : "BTN_REMOVE_LABEL";

                var localizedText = LocalizationTextProvider.Default.GetLocalizedText( "Bellero.Main.Localization", actionKey );

                return $"{localizedText} {ModuleDescriptionSingular} {_objectName}";
            }

            if( PropertyObjectBackupData.Ids.Count > 1 )
            {
                // Five ids with Cut select the cut template, which is then formatted with 5.
                var textTemplate = UndoActionType == UndoableAction.Cut
                        ? "TXT_UNDOREDO_CUTRECORDS_ALARM"
                        : "TXT_UNDOREDO_REMOVERECORDS_ALARM";

                var textLocalized =
                    LocalizationTextProvider.Default.GetLocalizedText( "Bellero.Alarm.Localization", textTemplate );

                // The id count is the first format argument of the localized template.
                return string.Format( textLocalized, PropertyObjectBackupData.Ids.Count, CultureInfo.InvariantCulture );
            }

            // Reached when the backup holds no ids.
            return string.Empty;
        }

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Adds the given alarms with no extra add option and IgnoreLimits set. The service's task
        /// is returned without awaiting it.
        /// </summary>
        protected override Task<ChangeInfoCollection> AddAsync( IList<AlarmObject> models, CancellationToken cancellationToken = new CancellationToken() )
        {
            return ServiceBase.AddRangeAsync(
                models,
                new AddOperationOptions( AddOperationOption.None ) { IgnoreLimits = true },
                cancellationToken );
        }
    }
}
