using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>An explorer folder that shows how many objects it holds; the explorer asks it to count again after changes.</summary>
    public interface IChildCountExplorerItem
    {
        Task UpdateCountAsync(CancellationToken cancellationToken = default);
    }
}
