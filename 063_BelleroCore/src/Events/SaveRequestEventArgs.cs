using System.Threading.Tasks;

namespace Bellero.Core.Events
{
    /// <summary>
    /// Asks the project to be saved (before a transfer, for instance). The handler that saves sets <see cref="SaveTask"/>;
    /// while none does, it tells that nothing was saved.
    /// </summary>
    public class SaveRequestEventArgs
    {
        /// <summary>Whether the save comes before a transfer to a panel.</summary>
        public bool IsSaveOnTransfer { get; set; }

        /// <summary>Ends with whether the project was saved.</summary>
        public Task<bool> SaveTask { get; set; } = Task.FromResult(false);
    }
}
