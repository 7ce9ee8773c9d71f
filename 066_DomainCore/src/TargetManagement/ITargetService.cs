using System.Threading.Tasks;

namespace Domain.Core.TargetManagement
{
    /// <summary>The targets of the open project.</summary>
    public interface ITargetService
    {
        /// <summary>The target the project is built for.</summary>
        Task<Target> GetCurrentTargetAsync();
    }
}
