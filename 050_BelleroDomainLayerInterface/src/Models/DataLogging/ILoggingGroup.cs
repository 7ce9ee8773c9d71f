using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.DataLogging
{
    /// <summary>
    ///     Represents data logging group.
    /// </summary>
    public interface ILoggingGroup: IDataModel, IPropertyObject, INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets a value indicating whether [append date time].
        /// </summary>
        /// <value><c>true</c> if [append date time]; otherwise, <c>false</c>.</value>
        bool AppendDateTime { get; }

        /// <summary>
        ///     Gets or sets the condition.
        /// </summary>
        /// <value>The condition.</value>
        Condition Condition { get; set; }

        /// <summary>
        ///     Gets or sets the type of the condition.
        /// </summary>
        /// <value>The type of the condition.</value>
        ConditionTypes ConditionType { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to encrypt data with password.
        /// </summary>
        /// <value><c>true</c> if to encrypt data with password; otherwise, <c>false</c>.</value>
        bool DataEncrypt { get; set; }

        /// <summary>
        ///     Gets or sets the destination folder.
        /// </summary>
        /// <value>The destination folder.</value>
        string DestinationFolder { get; set; }

        /// <summary>
        ///     Gets a value indicating whether [detect data modification].
        /// </summary>
        /// <value><c>true</c> if [detect modification]; otherwise, <c>false</c>.</value>
        bool DetectModification { get; }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="ILoggingGroup" /> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        bool Enabled { get; }

        /// <summary>
        ///     Gets the error status. (Fill Border or Generate a new file)
        /// </summary>
        /// <value>The error status.</value>
        int ErrorStatus { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether [export data].
        /// </summary>
        /// <value><c>true</c> if [export data]; otherwise, <c>false</c>.</value>
        bool ExportData { get; set; }

        /// <summary>
        ///     Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        string FileName { get; }

        /// <summary>
        ///     Gets the name of the folder.
        /// </summary>
        /// <value>The name of the folder.</value>
        string FolderName { get; }

        /// <summary>
        ///     Gets or sets the frequency to check condition. (In seconds)
        /// </summary>
        /// <value>The frequency.</value>
        int Frequency { get; set; }

        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        int Id { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether only one logging group is in operation.
        /// </summary>
        /// <value><c>true</c> if whether only one logging group is in operation; otherwise, <c>false</c>.</value>
        bool Interlock { get; set; }

        /// <summary>
        ///     Gets or sets the log count.
        /// </summary>
        /// <value>The log count.</value>
        int LogCount { get; set; }

        /// <summary>
        ///     Gets the number of logging records associated with this logging group.
        /// </summary>
        /// <value>The logging record count.</value>
        int LoggingRecordCount { get; }

        /// <summary>
        ///     Gets the logging record list.
        /// </summary>
        /// <value>The logging record list.</value>
        IList<ILoggingRecord> LoggingRecordList { get; }

        /// <summary>
        ///     Gets the logging records.
        /// </summary>
        /// <value>The logging records.</value>
        IEnumerable<ILoggingRecord> LoggingRecords { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether write start time after backup.
        /// </summary>
        /// <value><c>true</c> if [log start time]; otherwise, <c>false</c>.</value>
        bool LogStartTime { get; set; }

        /// <summary>
        ///     Gets the maximum record.
        /// </summary>
        /// <value>The maximum record.</value>
        int MaxRecord { get; }

        /// <summary>
        ///     Gets the save status. (Fill Border or Generate a new file)
        /// </summary>
        /// <value>The save status.</value>
        int SaveStatus { get; }

        /// <summary>
        ///     Gets or sets the data location.
        /// </summary>
        /// <value>The data location.</value>
        DataLocation SelectedDataLocation { get; set; }

        /// <summary>
        ///     Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        Units SelectedUnit { get; set; }

        /// <summary>
        ///     Gets or sets the when exceed while logging value.
        /// </summary>
        /// <value>The selected exceed limit.</value>
        WhenExceedLimit SelectedWhenExceedLimit { get; set; }

        /// <summary>
        ///     Gets the where the data to write.
        /// </summary>
        /// <value>The selected write option.</value>
        WriteDataTo SelectedWriteOption { get; }

        /// <summary>
        ///     Gets or sets the start time settings.
        /// </summary>
        /// <value>The start time.</value>
        CountStartTime StartTime { get; set; }

        /// <summary>
        ///     Gets or sets the trigger variable. (Bit for trigger only.)
        /// </summary>
        /// <value>The name of the variable.</value>
        string TriggerVariable { get; set; }

        /// <summary>
        ///     Finds the logging record by identifier.
        /// </summary>
        /// <param name="loggingRecordId">The logging record identifier.</param>
        /// <returns>Retrieved logging record</returns>
        ILoggingRecord FindById(int loggingRecordId);

        /// <summary>
        ///     Gets the available logging record identifier.
        /// </summary>
        /// <returns>Available logging record identifier that is not in use.</returns>
        int GetAvailableLoggingRecordId();

        /// <summary>
        ///     <para>Adds the logging record.</para>
        ///     <para>If the logging record specified is null, then <see cref="System.ArgumentNullException" /> will be thrown.</para>
        ///     <para>OR </para>
        ///     <para>try to retrieve the logging record from the <see cref="ProjectManager" />.</para>
        /// </summary>
        /// <param name="loggingRecord">
        ///     Logging record to add to logging group.<para>-OR</para></param>
        void AddLoggingRecord(ILoggingRecord loggingRecord);

        /// <summary>
        ///     Clears the logging records.
        /// </summary>
        void ClearLoggingRecords();

        /// <summary>
        ///     Indexes the of logging record.
        /// </summary>
        /// <param name="loggingRecord">The logging record.</param>
        /// <returns>The index.</returns>
        int IndexOfLoggingRecord(ILoggingRecord loggingRecord);

        /// <summary>
        ///     <para>Removes the logging record from the per logging group collection.</para>
        ///     <para>-OR -</para>
        ///     <para>
        ///         If the logging record to remove has a <see cref="ProjectManager" />, then set the logging record's to null
        ///         to remove the link with the <see cref="ProjectManager" /> by calling the
        ///         <see cref="ProjectManager.RemoveUnusedLoggingRecords" /> method.
        ///     </para>
        /// </summary>
        /// <param name="loggingRecord">The instance of the logging record to remove.</param>
        void RemoveLoggingRecord(ILoggingRecord loggingRecord);
    }
}
