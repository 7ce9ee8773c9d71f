/*
 * Undoes and redoes the addition or paste of alarms using a property-object backup. The alarm
 * group of the first model is captured at construction, and navigation returns to that group in
 * the owner view. The command description is built from Count and the action type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Bellero.Alarm.Localization;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.AlarmManagement.Navigation;

namespace Bellero.Modules.AlarmManagement.Undo
{
    internal sealed class AddAlarmUndoCommandByBackup : AddPropertyObjectUndoCommandByBackup<AlarmObject>
    {
        /// <summary>
        /// Tells the navigation composer which view owns the changed alarms.
        /// </summary>
        private readonly AlarmChangeOwnerView _alarmChangeOwnerView;
        private readonly Guid _alarmGroupId;

        public AddAlarmUndoCommandByBackup( IServiceBase serviceBase, IList<AlarmObject> models, PropertyObjectBackupData backupData,
                                                             AlarmChangeOwnerView alarmChangeOwnerView, UndoableAction actionType = UndoableAction.Add )
            : base( serviceBase, models, backupData, actionType )
        {
            _alarmChangeOwnerView = alarmChangeOwnerView;

            // An empty list reaches the throw below. A null list makes FirstOrDefault throw
            // ArgumentNullException before that.
            var firstOrDefault = models.FirstOrDefault();
            if( firstOrDefault == null )
            {
                throw new InvalidOperationException( "models cannot be null or empty" );
            }

            // Only the first model's group is kept, so navigation always targets that group.
            _alarmGroupId = firstOrDefault.AlarmGroupId;
            // Replaces the add option with None for this command.
            AddOperationOption = AddOperationOption.None;
        }

        public override string CommandDescription => GetDescription();

        protected override string ModuleDescriptionSingular =>
            LocalizationTextProvider.Default.GetLocalizedText( "Bellero.Alarm.Localization", LocalizedStrings.Alarm );

        protected override string ModuleDescriptionPlural =>
            LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Alarm.Localization",
                LocalizedStrings.TXT_ALARMS_UNIVERSE );

        protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
            NavigationComposer.GetNavigationArgs( _alarmChangeOwnerView, alarmGroupId: _alarmGroupId );

        protected override ObjectType ObjectType => ObjectType.AlarmObject;

        protected override void InternalCleanUp()
        {
        }

        /// <summary>
        /// Count picks the wording: one item names the object, several give a count, and zero gives
        /// an empty string.
        /// </summary>
        private string GetDescription()
        {
            if( Count == 1 )
            {
                // Paste and every other action map to different main-module labels. For Count 1
                // and Add, the result is the add label, the singular alarm text and ObjectName.
                var actionKey = UndoActionType == UndoableAction.Paste
                               ? "BTN_PASTE_LABEL" : "BTN_ADD_LABEL";

                var localizedText = LocalizationTextProvider.Default.GetLocalizedText( "Bellero.Main.Localization", actionKey );
                
                return $"{localizedText} {ModuleDescriptionSingular} {ObjectName}";
            }

            if( Count > 1 )
            {
                // For Count 3 and Paste, the paste template is formatted with 3 as its first
                // argument.
                var textTemplate = UndoActionType == UndoableAction.Paste
                                              ? "TXT_UNDOREDO_PASTERECORDS_ALARM"
                                              : "TXT_UNDOREDO_ADDEDRECORDS_ALARM";

                var textLocalized = LocalizationTextProvider.Default.GetLocalizedText( "Bellero.Alarm.Localization", textTemplate );
                return string.Format( textLocalized, Count );
            }

            // Reached when Count is zero or less.
            return string.Empty;
        }
    }
}
