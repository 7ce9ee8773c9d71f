using System.Collections.Generic;

namespace Bellero.Modules.SystemArchitecture.Helpers
{
    /// <summary>
    /// An editor part that SystemArchitectureMediator joins to the others: it receives what another part sends.
    /// </summary>
    public interface ISystemArchitectureMediatorComponent
    {
        void SystemArchitectureMessageFromMediator(object message, string driverInternalName, string equipmentInternalName, Dictionary<string, object> data, string displayName);
    }
}
