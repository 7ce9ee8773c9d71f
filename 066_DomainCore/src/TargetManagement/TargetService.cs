using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.SystemArchitecture;

namespace Domain.Core.TargetManagement
{
    /// <summary>The target of the open project, kept with the project's other objects.</summary>
    public class TargetService : StoreService, ITargetService
    {
        public TargetService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        public Task<Target> GetCurrentTargetAsync() => Task.FromResult(Select<Target>(null).FirstOrDefault());

        public Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Target> patch, CancellationToken cancellationToken = default) =>
            ApplyPatchesAsync(new[] { patch }, cancellationToken);
    }
}
