/*
 * Records one property change on an alarm group so that it can be undone and redone. The command
 * keeps only the group id, the property name and the old and new values. Redo applies the new
 * value and Undo applies the old one, both through UpdateProperty. UpdateProperty looks the group
 * up in the alarm service on every call. "Name" is set directly as a string, and any other
 * property goes through the inherited UpdateProperty overload.
 */
namespace Bellero.Modules.Alarm.UndoableCommands
{
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;

    public class AlarmGroupUniverseItemUpdatePropertyUndoableCommand : ExtendedUndoableCommand
    {
        private IAlarmService mAlarmService;
        private int mGroupId;
        private object mNewVlaue;
        private object mOldVlaue;
        private string mPropertyName;

        public AlarmGroupUniverseItemUpdatePropertyUndoableCommand(int groupId, IAlarmService alarmService, string propertyName, object oldValue, object newValue)
            : base(null)
        {
            this.mGroupId = groupId;
            this.mAlarmService = alarmService;
            this.mPropertyName = propertyName;
            this.mOldVlaue = oldValue;
            this.mNewVlaue = newValue;
        }

        protected override void ConcreteRedo()
        {
            this.UpdateProperty(this.mNewVlaue);
        }

        protected override void ConcreteUndo()
        {
            this.UpdateProperty(this.mOldVlaue);
        }

        private void UpdateProperty(object value)
        {
            // The group is found again by id on each undo or redo, because the command holds no
            // reference to the group object.
            IAlarmGroup alarmGroup = this.mAlarmService.FindGroupById(this.mGroupId);
            if (this.mPropertyName == "Name")
            {
                // A null value clears the name; any other value is stored through ToString, so a
                // number 5 becomes "5".
                alarmGroup.Name = value != null ? value.ToString() : null;
            }
            else
            {
                // Properties other than Name are passed by name, with the value and a true flag,
                // to the inherited overload.
                this.UpdateProperty(alarmGroup, this.mPropertyName, value, true);
            }
        }
    }
}
