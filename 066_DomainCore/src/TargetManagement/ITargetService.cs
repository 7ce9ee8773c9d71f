using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.SystemArchitecture;

namespace Domain.Core.TargetManagement
{
    /// <summary>The target of the open project.</summary>
    public interface ITargetService
    {
        Task<Target> GetCurrentTargetAsync();

        Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Target> patch, CancellationToken cancellationToken = default);
    }
}
