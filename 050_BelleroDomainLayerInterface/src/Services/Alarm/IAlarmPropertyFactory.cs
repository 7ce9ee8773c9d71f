using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Interface.Services.Alarm
{
    /// <summary>
    /// Supplies default and loaded property sets for alarm groups, bool and level alarms, the all
    /// alarm settings and the operation log.
    /// </summary>
    public interface IAlarmPropertyFactory
    {
        /// <summary>
        /// Gets the Alarm Group default properties
        /// </summary>
        /// <returns>list of alarm group defaults</returns>
        IList<IProperty> GetAlarmGroupDefaultProperties();

        /// <summary>
        /// Gets the allalarm properties.
        /// </summary>
        /// <returns>IPropertyCollection.</returns>
        IPropertyCollection GetAllAlarmProperties();

        /// <summary>
        /// Gets the Bool Alarm default properties
        /// </summary>
        /// <returns></returns>
        IList<IProperty> GetBoolDefaultProperties();

        /// <summary>
        /// Gets the Level Alarm default properties
        /// </summary>
        /// <returns></returns>
        IList<IProperty> GetLevelDefaultProperties();

        /// <summary>
        /// Gets the Operation Log Defaults
        /// </summary>
        /// <returns></returns>
        IList<IProperty> GetOperationLogDefaultProperties();

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="alarmRecord">The alarm record.</param>
        /// <param name="boolAlarmRecord">The bool alarm record.</param>
        /// <returns>IPropertyCollection.</returns>
        IPropertyCollection GetProperties(IAlarmRecord alarmRecord, IBoolAlarmRecord boolAlarmRecord);

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="stateLabelRecords">The state label records.</param>
        /// <param name="typeLabelRecords">The type label records.</param>
        /// <returns></returns>
        IPropertyCollection GetProperties(IGrouping<int, IStateLabelRecord> stateLabelRecords, IGrouping<int, ITypeLabelRecord> typeLabelRecords);

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="alarmRecord">The alarm record.</param>
        /// <param name="levelAlarmRecord">The level alarm record.</param>
        /// <returns>IPropertyCollection.</returns>
        IPropertyCollection GetProperties(IAlarmRecord alarmRecord, ILevelAlarmRecord levelAlarmRecord);

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>IPropertyCollection.</returns>
        IPropertyCollection GetProperties(IBoolAlarm target);

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>IPropertyCollection.</returns>
        IPropertyCollection GetProperties(ILevelAlarm target);
        /// <summary>
        /// Reloads the alarm log and alarm buffer stat index enums.
        /// </summary>
        /// <param name="children">The children.</param>
        void ReloadAllAlarmEnum(IProperty children);

        /// <summary>
        /// Reloads the alarm log and alarm buffer stat index enums.
        /// </summary>
        /// <param name="children">The children.</param>
        void ReloadOperationLogEnum(IProperty children);

        /// <summary>
        /// Gets the common default properties present in all allalarm types
        /// </summary>
        /// <returns>list of default properties</returns>
        IList<IProperty> SharedAlarmGroupDefaults();

        /// <summary>
        /// Gets the common default properties present in all allalarm types
        /// </summary>
        /// <returns>list of default properties</returns>
        IList<IProperty> SharedAllAlarmDefaults();

        /// <summary>
        /// Gets the commmon default properties present in Bool Alarm and Level Alarm
        /// </summary>
        /// <returns>list of default properties</returns>
        IList<IProperty> SharedBoolAlarmDefaults();

        /// <summary>
        /// Gets the commmon default properties present in Bool Alarm and Level Alarm
        /// </summary>
        /// <returns>list of default properties</returns>
        IList<IProperty> SharedLevelAlarmDefaults();

        /// <summary>
        /// Gets the default properties for the system alarm group.
        /// </summary>
        IList<IProperty> SharedSystemAlarmDefaults();

    }
}
