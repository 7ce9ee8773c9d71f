/*
 * Holds backup data for cut, copy and paste of logging objects. It stores a list of ids with their
 * object type. When enumerated, it fetches those objects from the logging service with backup
 * options, as either logging groups or logging records.
 */
namespace Bellero.Modules.DataLogging.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Bellero.Core.CutCopyPaste;
    using Bellero.Shared;

    using Domain.Core.Common;
    using Domain.Core.DataLoggingManagement;
    using Domain.Core.PropertySystem;

    public class LoggingBackupData : PropertyObjectBackupData
    {
        private readonly ILoggingService _loggingService;

        public LoggingBackupData(ILoggingService loggingService, IList<Guid> ids, ObjectType objectType)
        {
            // The service is required and throws if null; the ids and the object type are stored
            // as given, without checks.
            _loggingService = loggingService ?? throw Exceptions.ArgumentNull(nameof(loggingService));
            this.Ids = ids;
            this.ObjectType = objectType;
        }

        public sealed override ObjectType ObjectType { get; set; }

        public override Dictionary<string, string> Metadata { get; set; }

        public override IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(CancellationToken cancellationToken = default)
        {
            // Any ObjectType other than LoggingGroup or LoggingRecord throws as soon as the method
            // is called, before any enumeration starts, because the switch is evaluated outside an
            // iterator.
            return this.ObjectType switch
            {
                ObjectType.LoggingGroup => _loggingService.GetByIdsAsync<LoggingGroup>(this.Ids, GetOptions.Backup(), cancellationToken),
                ObjectType.LoggingRecord => _loggingService.GetByIdsAsync<LoggingRecord>(this.Ids, GetOptions.Backup(), cancellationToken),
                _ => throw Exceptions.InvalidOperation("Invalid Object Type"),
            };
        }
    }
}
