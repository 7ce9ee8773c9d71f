/*
 * Declares a drawable item with a device type, a display name, an id and settable X and Y
 * positions held as doubles.
 */
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.ViewModels;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface IDrawObject
    {
        DeviceType DeviceObjectType { get; set; }

        string DisplayName { get; set; }

        int Id { get; set; }

        double Xposition { get; set; }

        double Yposition { get; set; }

    }
}
