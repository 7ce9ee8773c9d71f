/*
 * A record row that also shows the name of the record's logging group.
 */
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.ViewModels.Editors.RowItems;
public class AllLoggingItem : LoggingRecordItem
{
    public AllLoggingItem(LoggingRecord loggingRecord) : base(loggingRecord)
    {
    }

    public string LoggingGroupName => ((LoggingRecord)PropertyObject).LoggingGroupName;
}
