/*
 * Holds the application's LicenseState, readable and writable by callers.
 */
using Bellero.SharedInterfaces.Defines;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IVersionLicenseState
    {
        LicenseState ApplicationLicenseState { get; set; }
    }
}
