/*
 * Passes the project store and service provider to StoreService; GetAllLoggingAsync completes at
 * once with the first shared-settings object Select returns.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.DataLoggingManagement
{
    /// <summary>The logging groups and records of the open project.</summary>
    public partial class LoggingService : StoreService, ILoggingService
    {
        public LoggingService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>
        /// Null when no AllDataLogging object is found.
        /// </summary>
        public Task<AllDataLogging> GetAllLoggingAsync(CancellationToken cancellationToken = default) => Task.FromResult(Select<AllDataLogging>(null).FirstOrDefault());
    }
}
