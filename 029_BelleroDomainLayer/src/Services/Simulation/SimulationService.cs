/*
 * Prepares a simulation output folder. Runtime scripts are copied from the project's runtime root
 * path, then RuntimeDataCollector writes application data under an "application" subfolder in
 * simulation mode. Each of the four script entries is copied only if its destination does not
 * already exist, so content already in the output folder is left as it is.
 */
using System.IO;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Simulation;

namespace Bellero.DomainLayer.Services.Simulation
{
    internal class SimulationService : ISimulationService
    {
        private IDomainLayer _domainLayer;

        public SimulationService(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }

        public void Collect(string outputPath)
        {
            CollectScripts(outputPath, _domainLayer.ProjectService.ApplicationEnvService.RuntimeRootPath);
            RuntimeDataCollector.Collect(
                Path.Combine(outputPath, "application"), _domainLayer, RuntimeDataCollector.CollectionMode.Simulation);
        }

        private static void CollectScripts(string outputPath, string runtimePath)
        {
            // A folder that already exists is skipped as a whole, not merged, so a core folder
            // already in the output stays unchanged even if it lacks files the runtime copy has.
            string destination = Path.Combine(outputPath, "core");
            if (!Directory.Exists(destination))
            {
                DomainLayerUtilities.CopyDirectory(Path.Combine(runtimePath, "core"), destination);
            }

            destination = Path.Combine(outputPath, "CommonScripts");
            if (!Directory.Exists(destination))
            {
                DomainLayerUtilities.CopyDirectory(Path.Combine(runtimePath, "CommonScripts"), destination);
            }

            destination = Path.Combine(outputPath, "INIT.lua");
            if (!File.Exists(destination))
            {
                DomainLayerUtilities.CopyFile(Path.Combine(runtimePath, "INIT.lua"), destination);
            }

            // The compiled INIT.luac is guarded on its own, so an existing INIT.lua does not stop
            // it from being copied, and the reverse also holds.
            destination = Path.Combine(outputPath, "INIT.luac");
            if (!File.Exists(destination))
            {
                DomainLayerUtilities.CopyFile(Path.Combine(runtimePath, "INIT.luac"), destination);
            }
        }
    }
}
