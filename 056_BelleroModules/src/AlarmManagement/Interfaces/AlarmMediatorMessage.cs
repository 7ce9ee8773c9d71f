namespace Bellero.Modules.AlarmManagement.Interfaces
{
    /// <summary>The messages that the alarm views send each other through <see cref="AlarmViewMediator"/>.</summary>
    public enum AlarmMediatorMessage
    {
        /// <summary>The alarm editor became the active document: adding groups is possible.</summary>
        Active,

        /// <summary>The alarm editor is no longer the active document.</summary>
        Inactive,

        /// <summary>The toolbar asks the explorer to add an alarm group.</summary>
        AddAlarmGroup,

        IsAlarmGroupSelected,

        IsAlarmGroupNotSelected
    }
}
