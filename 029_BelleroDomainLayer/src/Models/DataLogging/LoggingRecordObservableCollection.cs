/*
 * Typed observable collection of logging records.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.DomainLayer.Models.DataLogging
{
	internal class LoggingRecordObservableCollection : DataModelObservableCollection<ILoggingRecord>
	{
	}
}
