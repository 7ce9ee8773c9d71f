/*
 * Identity shared by alarm groups and operation logs: id, name, group type, change notification.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface ICommonAlarmGroup : INotifyPropertyChanged
    {
        int GroupId { get; set; }

        string GroupName { get; set; }

        AlarmGroupType GroupType { get; set; }
    }
}
