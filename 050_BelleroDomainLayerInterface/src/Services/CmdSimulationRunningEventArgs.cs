/*
 * Event data saying whether the simulation is running; the constructor stores its argument in
 * IsSimulationRunning, which stays settable afterwards.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services
{
    public class CmdSimulationRunningEventArgs
    {
        #region Constructor/Initialization
        public CmdSimulationRunningEventArgs(bool operation)
        {
            IsSimulationRunning = operation;
        }
        #endregion

        #region Public Properties

        public bool IsSimulationRunning { get; set; }

        #endregion
    }
}
