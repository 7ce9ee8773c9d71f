using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;

namespace Bellero.DomainLayer.Interface.Services.Alarm
{
    /// <summary>
    /// Database access for alarm groups, the all alarm settings, the operation log and the system
    /// error group.
    /// </summary>
    public interface IAlarmDbConnector: IDataService<IAlarmGroup>
    {
        /// <summary>
        /// Loads all alarms.
        /// </summary>
        IAllAlarm LoadAllAlarm(string path, int id);

        /// <summary>
        /// Loads the operation log.
        /// </summary>
        void LoadOperationLog(string path, IOperationLog operationLog);

        /// <summary>
        /// Loads the system error group.
        /// </summary>
        /// <param name="projectPath">The project path.</param>
        /// <returns>if system alarm group is loaded</returns>
        bool LoadSystemErrorGroup(string projectPath);

        /// <summary>
        /// Save the system error group.
        /// </summary>
        /// <param name="systemErrorGroup">The system error group to save</param>
        void SaveSystemErrorGroup(IAlarmGroup systemErrorGroup);

        /// <summary>
        /// Creates the alarm group.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup CreateAlarmGroup(int id, string name);

        /// <summary>
        /// Creates an alarm message; the index is optional and may be left null.
        /// </summary>
        IMessage CreateAlarmMessage(string message, int? index = null);

        /// <summary>
        /// Creates the AllAlarm Model
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <returns>IAllAlarm.</returns>
        IAllAlarm CreateAllAlarm(int id, string name);

        /// <summary>
        /// Creates the bool alarm.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IBoolAlarm.</returns>
        IBoolAlarm CreateBoolAlarm(int id);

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
        IOperationLog CreateOperationLogGroup(int id, string name);

        /// <summary>
        /// Creates the system alarm group.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <returns>IAlarmGroup.</returns>
        IAlarmGroup CreateSystemAlarmGroup(int id, string name);

        /// <summary>
        /// Run vacuum in DB 
        /// </summary>
        void RunVacuum(string projectDBPath);

        /// <summary>
        /// Saves the specified operation log group.
        /// </summary>
        void Save(IOperationLog _operationLogGroup);

        /// <summary>
        /// Saves the specified IDataLocation.
        /// </summary>
        void Save(IDataLocation _allAlarm);

        /// <summary>
        /// Updates the state and type labels stored in the project database at the given path.
        /// </summary>
        void UpdateStateAndTypeLabel(string projectDBPath);

    }
}
