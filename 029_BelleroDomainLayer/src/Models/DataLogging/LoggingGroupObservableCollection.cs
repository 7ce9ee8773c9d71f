/*
 * Typed observable collection of logging groups.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.DomainLayer.Models.DataLogging
{
	internal class LoggingGroupObservableCollection : DataModelObservableCollection<ILoggingGroup>
	{
	}
}
