/*
 * Declares a factory that returns a tab view model for a given SystemArchitectureItemType.
 */
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.ViewModels;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface IDeviceViewModelFactory
    {
        ISystemArchitectureTabViewModel Create(SystemArchitectureItemType itemType);
    }
}
