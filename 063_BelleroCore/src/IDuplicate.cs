using System.Threading.Tasks;

namespace Bellero.Core.TabManagement
{
    /// <summary>An editor that can duplicate its selection.</summary>
    public interface IDuplicate
    {
        bool CanDuplicate();

        Task Duplicate(System.Threading.CancellationToken cancellationToken = default);
    }
}
