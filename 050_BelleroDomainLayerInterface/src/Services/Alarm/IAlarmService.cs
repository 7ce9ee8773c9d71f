using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Alarm
{
    /// <summary>
    /// Manages alarm groups, alarms, the all alarm settings, the system error group and the
    /// operation log of a target, and checks their counts against application limits.
    /// </summary>
    public interface IAlarmService : IServiceBase, IEventHandler, IDisposable, ICodeGenerateService, IQueryProvider
    {
        /// <summary>
        /// Gets the alarm groups.
        /// </summary>
        /// <value>The alarm groups.</value>
        IEnumerable<IAlarmGroup> AlarmGroups { get; }

        /// <summary>
        /// Gets the All alarm configuration.
        /// </summary>
        IAllAlarm AllAlarmConfig { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can create alarm.
        /// </summary>
        bool CanCreateAlarm { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can create alarm group.
        /// </summary>
        bool CanCreateAlarmGroup { get; }

        /// <summary>
        /// Gets the operation log group.
        /// </summary>
        /// <value>The operation log group.</value>
        IOperationLog OperationLogGroup { get; }

        /// <summary>
        /// Gets or sets system enable/disable.
        /// </summary>
        bool SystemEnable { get; set; }

        /// <summary>
        /// Gets the System Error Group.
        /// </summary>
        IAlarmGroup SystemErrorGroup { get; }

        /// <summary>
        /// Names of all variables alarms are bound to.
        /// </summary>
        IEnumerable<string> GetAllAlarmVariableNames();


        /// <summary>
        /// Gets the IAlarmApplicationLimit.
        /// </summary>
        IAlarmApplicationLimit AlarmApplicationLimit { get; }

        /// <summary>
        /// Adds the alarm group.
        /// </summary>
        /// <param name="group">The group.</param>
        void AddAlarmGroup(IAlarmGroup group);

        /// <summary>
        /// Add newly AddedAlarms to AlarmGroup
        /// </summary>
        /// <param name="addedAlarms">Added Alarms</param>
        void AddAlarms(IEnumerable<IAlarm> addedAlarms);

        /// <summary>
        /// Clears the alarm group.
        /// </summary>
        void ClearAlarmGroup();

        /// <summary>
        /// Creates the alarm from data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="isNew">If set to<c>true</c> this instance is a new object.</param>
        /// <returns>Alarm created.</returns>
        IAlarm CreateAlarmFromData(IDictionary<string, object> data, IAlarmGroup alarmGroup, bool isNew = false);

        /// <summary>
        /// Creates an AlarmGroup model.
        /// </summary>
        /// <returns>The created model.</returns>
        IAlarmGroup CreateAlarmGroup();

        /// <summary>
        /// Creates the alarm group from data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup CreateAlarmGroupFromData(IDictionary<string, object> data, bool isNew = false);

        /// <summary>
        /// Creates an alarm message text; the index is optional and may be null.
        /// </summary>
        IMessage CreateAlarmMessage(string message, int? index = null);

        /// <summary>
        /// To Get or Create the AllAlarmConfig
        /// </summary>
        /// <returns>if succesfull or failed</returns>
        IAllAlarm GetOrCreateAllAlarm();

        /// <summary>
        /// Creates the binding dictionary.
        /// </summary>
        /// <returns>IDictionary{string, object}.</returns>
        IDictionary<string, object> CreateBindingDictionary(string propertyString, string mode, IPropertyValue fallbackValue, string type, int alarmGroupId);

        /// <summary>
        /// Creates the bool alarm.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>IBoolAlarm.</returns>
        IBoolAlarm CreateBoolAlarm(IAlarmGroup parent, AddedAlarmType addedAlarmType);

        /// <summary>
        /// Creates the level alarm.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>ILevelAlarm.</returns>
        ILevelAlarm CreateLevelAlarm(IAlarmGroup parent, AddedAlarmType addedAlarmType);

        /// <summary>
        /// Finds the by alarm parameters (variable Name and alarm Level).
        /// </summary>
        /// <param name="varName">Name of the variable.</param>
        /// <param name="alarmLevel">The alarm level.</param>
        /// <returns>IAlarm.</returns>
        IAlarm FindByAlarmParameters(string varName, string alarmLevel);

        /// <summary>
        /// Finds the alarm by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IAlarm.</returns>
        IAlarm FindById(int id);

        /// <summary>
        /// Finds the group by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup FindGroupById(int id);

        /// <summary>
        /// Finds the group by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup FindGroupByName(string name);

        /// <summary>
        /// Cached alarms keyed by two string levels, then a list of alarms for each pair.
        /// </summary>
        Dictionary<string, Dictionary<string, List<IAlarm>>> GetCachedAlarmDictionary();

        /// <summary>
        /// Get the BindingDictionary from the propertyString.
        /// </summary>
        IDictionary<string, object> GetBindingDictionary(string expression);

        /// <summary>
        /// Binding type taken from a binding value string.
        /// </summary>
        string GetBindingTypeByString(string bindingValue);

        /// <summary>
        /// Gets the DB data location values.
        /// </summary>
        IDictionary<string, object> GetDBDataLocationValues();
        /// <summary>
        /// populates the data after model is loaded.
        /// </summary>
        void ImportCompleted();

        /// <summary>
        /// imports the variable based alarm data.
        /// </summary>
        /// <param name="importedData">The imported data.</param>
        /// <param name="isReplace">if set to <c>true</c> [is replace].</param>
        /// <param name="service">The service.</param>
        bool ImportVariableAlarmData(List<ImportRow> importedData, bool isReplace, IVariableService service, Dictionary<string, int> mapping);

        /// <summary>
        /// Gets the maximum of alarm's count under an alarmgroup.
        /// </summary>
        /// <returns>Alarm count.</returns>
        int GetMaximumAlarmCount();

        /// <summary>
        /// Gets the maximum of alarm's group count.
        /// </summary>
        /// <returns>Alarm group count.</returns>
        int GetMaximumAlarmGroupCount();

        /// <summary>
        /// Determines whether [is invalid error] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        bool IsInvalidError(AlarmFeedbackItem item);

        /// <summary>
        /// Determines whether [is operation log enabled].
        /// </summary>
        bool IsOperationLogEnabled();
        /// <summary>
        /// Raises the event for [all added alarms].
        /// </summary>
        /// <param name="addedAlarms">The added alarms.</param>
        /// <param name="addedAlarmType">Type of the added alarm.</param>
        void RaiseEventForAddedAlarms(IEnumerable<IAlarm> addedAlarms, AddedAlarmType addedAlarmType);

        /// <summary>
        /// Remove alarms.
        /// </summary>
        void Remove(IDictionary<int, int> removeIds);

        /// <summary>
        /// Removes the alarm group.
        /// </summary>
        /// <param name="groups">The groups.</param>
        void RemoveAlarmGroups(IEnumerable<IAlarmGroup> groups);

        /// <summary>
        /// Sets the maximum AlarmGroup.
        /// </summary>
        void SetMaxAlarmGroup(int count);

        /// <summary>
        /// Sets the maximum alarm records.
        /// </summary>
        void SetMaxAlarmRecords(int count);
        /// <summary>
        /// Binds the alarm to the variable given by the binding.
        /// </summary>
        void SetVariable(IAlarm alarm, IBinding binding);

        /// <summary>
        /// Updates the property in System Enable,Current alarm count and AlarmGroup it self
        /// </summary>
        /// <param name="property">The property contained the changed data</param>
        void UpdateDataStorageValue(IProperty property);

        /// <summary>
        /// Updates System Error Group with the initial DB Data
        /// </summary>
        void UpdateSystemErrorGroup();

        /// <summary>
        /// To Check if the count exceeds
        /// </summary>
        void ValidateAlarmCount(int alarmCount, int modelId);
    }

}
