namespace Bellero.DomainLayer.Interface.Services.Alarm
{
    /// <summary>
    /// Check whether alarm count or alarm group count exceed the maximum.
    /// </summary>
    public interface IAlarmApplicationLimit
    {
        /// <summary>
        /// Determines whether The <see cref="IAlarm"/> can be added to alarmGroup with specified name.
        /// </summary>
        bool CanAddAlarm(string groupName, int count);

        /// <summary>
        /// Determines whether the <see cref="IAlarmGroup"/> can be added.
        /// </summary>
        bool CanAddGroup(int count);

        /// <summary>
        /// Creates the alarm group maximum limit information.
        /// </summary>
        void CreateAlarmGroupMaxLimitInfo();

        /// <summary>
        /// Creates the alarm maximum limit information.
        /// </summary>
        void CreateAlarmMaxLimitInfo();
    }
}
