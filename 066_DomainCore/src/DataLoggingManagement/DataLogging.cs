using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.DataLoggingManagement
{
    /// <summary>A group of logged values of the project: when and where its records are logged.</summary>
    public class LoggingGroup : PropertyObject
    {
        public LoggingGroup()
        {
            Type = ObjectType.LoggingGroup;
        }

        /// <summary>The place of the group among the groups.</summary>
        public int Order { get; set; }

        public IList<LoggingRecord> LoggingRecords { get; set; } = new List<LoggingRecord>();
    }

    /// <summary>One logged value of a logging group.</summary>
    public class LoggingRecord : PropertyObject
    {
        public LoggingRecord()
        {
            Type = ObjectType.LoggingRecord;
        }

        /// <summary>The variable logged: its name, or a binding to it.</summary>
        public object VariableName { get; set; }

        /// <summary>Where the variable's value comes from.</summary>
        public string Source { get; set; }

        public string DeviceAddress { get; set; }

        public string Comments { get; set; }

        /// <summary>The name of the logging group the record belongs to.</summary>
        public string LoggingGroupName { get; set; }

        /// <summary>The group the record logs in.</summary>
        public Guid LoggingGroupId { get; set; }

        /// <summary>The place of the record in its group.</summary>
        public int Order { get; set; }
    }

    /// <summary>The settings all logging groups of the project share.</summary>
    public class AllDataLogging : PropertyObject
    {
        public AllDataLogging()
        {
            Type = ObjectType.AllLogging;
        }
    }

    /// <summary>The domain service of the logging groups and records of a store.</summary>
    public interface ILoggingService : IServiceBase
    {
        /// <summary>The settings that all logging groups share.</summary>
        Task<AllDataLogging> GetAllLoggingAsync(CancellationToken cancellationToken = default);

        /// <summary>Writes the logging groups and their records to a text file, one record a line.</summary>
        Task<ImportExport.ExportResult> ExportAsync(ImportExport.ExportParams exportParams, ProgressReporter progressReporter);

        /// <summary>Adds the groups and records of an exported text file; its <see cref="ImportExport.ImportResult.Status"/> holds <see cref="LoggingImportResultStatus"/> flags.</summary>
        Task<ImportExport.ImportResult> ImportAsync(ImportExport.ImportParams importParams, CancellationToken cancellationToken = default);
    }
}
