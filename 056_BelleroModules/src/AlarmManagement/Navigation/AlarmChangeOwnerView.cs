namespace Bellero.Modules.AlarmManagement.Navigation
{
    /// <summary>The alarm editor a change was made in, which an undo or redo opens again.</summary>
    public enum AlarmChangeOwnerView
    {
        AlarmGroup,
        AllAlarm,
        BoolAlarm,
        LevelAlarm
    }
}
