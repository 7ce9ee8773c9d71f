using System.Collections.Generic;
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

        /// <summary>The storage rows of the panel, one per place its data can be kept (internal memory and SRAM).</summary>
        Task<IList<StorageSize>> GetTargetStorageInfoAsync();

        /// <summary>Puts the project on the panel <paramref name="model"/> of <paramref name="series"/> with the screen <paramref name="resolution"/>.</summary>
        Task<ChangeInfoCollection> ChangeTargetAsync(string series, string model, TargetResolution resolution);
    }
}
