using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.AlarmManagement
{
    /// <summary>The domain service of the alarm groups, alarms, alarm settings and operation log of a store.</summary>
    public interface IAlarmService : IServiceBase
    {
        Task<AllAlarm> GetAllAlarmAsync(CancellationToken cancellationToken = default);

        Task<OperationLog> GetOperationLogAsync(CancellationToken cancellationToken = default);

        Task<SystemErrorGroup> GetSystemErrorGroupAsync(CancellationToken cancellationToken = default);

        Task<ChangeInfoCollection> ApplyPatchAsync<T>(IPatch<T> patch, CancellationToken cancellationToken = default) where T : class;
    }
}
