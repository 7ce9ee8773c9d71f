/*
 * Serves the open project's alarm settings from the store it shares with the other store services.
 * Each getter reads the single stored object of its type and returns it as an already completed
 * task, and a single patch goes the same way as a batch.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.AlarmManagement
{
    /// <summary>The alarm groups and alarms, the all-alarm settings, the operation log and the system errors of the open project.</summary>
    public class AlarmService : StoreService, IAlarmService
    {
        public AlarmService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>
        /// SingleOrDefault gives null when the store holds no such object and throws when it holds
        /// more than one.
        /// </summary>
        public Task<AllAlarm> GetAllAlarmAsync(CancellationToken cancellationToken = default) => Task.FromResult(Select<AllAlarm>(null).SingleOrDefault());

        public Task<OperationLog> GetOperationLogAsync(CancellationToken cancellationToken = default) => Task.FromResult(Select<OperationLog>(null).SingleOrDefault());

        public Task<SystemErrorGroup> GetSystemErrorGroupAsync(CancellationToken cancellationToken = default) => Task.FromResult(Select<SystemErrorGroup>(null).SingleOrDefault());

        /// <summary>
        /// Wraps the patch in a one-element array so that it goes through the batch path.
        /// </summary>
        public Task<ChangeInfoCollection> ApplyPatchAsync<T>(IPatch<T> patch, CancellationToken cancellationToken = default) where T : class =>
            ApplyPatchesAsync(new[] { patch }, cancellationToken);
    }
}
