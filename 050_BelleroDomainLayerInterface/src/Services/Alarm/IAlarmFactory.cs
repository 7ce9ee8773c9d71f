using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Interface.Services.Alarm
{
    /// <summary>
    /// Creates alarm models either new, from serialized data or from database records.
    /// </summary>
    public interface IAlarmFactory
    {

        /// <summary>
        /// Creates Alarm model from specified data.
        /// </summary>
        IAlarm CreateAlarmFromData(IDictionary<string, object> data, IAlarmGroup alarmGroup, bool isNew);

        /// <summary>
        /// Copies an alarm; the flag selects whether the copy is a level alarm or a bool alarm.
        /// </summary>
        IAlarm CloneAlarm(IAlarm target, bool isLevelAlarm);

        /// <summary>
        /// Creates the AlarmGroup Model
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup CreateAlarmGroup(int id, string name);

        /// <summary>
        /// CreateAlarmGroup model from data base
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="stateLabelRecords"></param>
        /// <param name="typeLabelRecords"></param>
        /// <returns></returns>
        IAlarmGroup CreateAlarmGroup(int id, string name, IGrouping<int, IStateLabelRecord> stateLabelRecords, IGrouping<int, ITypeLabelRecord> typeLabelRecords);

        /// <summary>
        /// Creates Alarm Group model from specified data.
        /// </summary>
        IAlarmGroup CreateAlarmGroupModelFromData(IDictionary<string, object> data, bool isNew, ref List<IDictionary<string, object>> alarmsData);

        /// <summary>
        /// Creates the AllAlarm Model
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <returns>IAllAlarm.</returns>
        IAllAlarm CreateAllAlarm(int id, string name);

        /// <summary>
        /// Creates the AllAlarm Model
        /// </summary>
        IAllAlarm CreateAllAlarmFromData(IDictionary<string, object> deserializedProperties, int id);

        /// <summary>
        /// Creates the bool alarm.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="alarmRecord">The alarm record.</param>
        /// <param name="boolAlarmRecord">The bool alarm record.</param>
        /// <returns>IBoolAlarm.</returns>
        IBoolAlarm CreateBoolAlarm(int id, IAlarmRecord alarmRecord, IBoolAlarmRecord boolAlarmRecord);

        /// <summary>
        /// Creates the bool alarm.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>IBoolAlarm.</returns>
        IBoolAlarm CreateBoolAlarm(int id);

        /// <summary>
        /// Creates the level alarm.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="alarmRecord">The alarm record.</param>
        /// <param name="boolAlarmRecord">The bool alarm record.</param>
        /// <returns>ILevelAlarm.</returns>
        ILevelAlarm CreateLevelAlarm(int id, IAlarmRecord alarmRecord, ILevelAlarmRecord boolAlarmRecord);

        /// <summary>
        /// Creates the level alarm.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>ILevelAlarm.</returns>
        ILevelAlarm CreateLevelAlarm(int id);

        /// <summary>
        /// Creates the operation log group.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        IOperationLog CreateOperationGroup(int id, string name);

        /// <summary>
        /// Fills an existing operation log from deserialized properties instead of returning a new
        /// object.
        /// </summary>
        void CreateOperationGroupFromData(IDictionary<string, object> deserializedProperties, IOperationLog operationLog);

        /// <summary>
        /// Creates the system alarm group.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup CreateSystemAlarmGroup(int id, string name);
    }

  
}
