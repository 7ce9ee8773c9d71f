/*
 * Exposes paths for the current project: its file, folder, cache, simulation and transfer
 * locations. ExternalTransferPath picks a transfer path from a DataLocation value.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    public interface IProjectLocationService
    {
        string CurrentProjectCachePath { get; }

        string CurrentProjectFileName { get; set; }

        string CurrentProjectFullFilePath { get; }

        string CurrentProjectPath { get; set; }

        string CurrentSimulationPath { get; set; }

        string CurrentTransferPath { get; }

        string ExternalTransferPath(DataLocation dataLocation);

        string GetProjectCacheLocation();

        string GetTopLevelProjectCachePath();
    }
}
