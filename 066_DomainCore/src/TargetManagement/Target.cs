using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.TargetManagement
{
    /// <summary>The panel a project runs on, with its settings.</summary>
    public class Target : PropertyObject
    {
        public Target()
        {
            Type = ObjectType.Target;
        }
    }

    /// <summary>The target of the open project.</summary>
    public interface ITargetService
    {
        Task<Target> GetCurrentTargetAsync();

        Task<ChangeInfoCollection> ApplyPatchAsync(IPatch<Target> patch, CancellationToken cancellationToken = default);
    }
}
