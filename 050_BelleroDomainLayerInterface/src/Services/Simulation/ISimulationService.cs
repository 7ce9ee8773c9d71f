namespace Bellero.DomainLayer.Interface.Services.Simulation
{
    /// <summary>
    /// Defines member related to the simulation service
    /// </summary>
    public interface ISimulationService
    {
        /// <summary>
        /// Collects the simulation files
        /// </summary>
        /// <param name="outputPath">simulation file output path</param>
        void Collect(string outputPath);
    }
}
