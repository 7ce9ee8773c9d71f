
namespace Domain.Core.Common
{
    /// <summary>
    /// The licence library's client: finds the licence level and activates a licence.
    /// </summary>
    public interface IBrickManager
    {
        /// <summary>Days left of the licence that the last check found.</summary>
        uint RemainingDays { get; }

        LicenseState ValidateApplicationLicenseState();

        LicenseState ActivateVijeoXD();

        void Close();
    }

    /// <summary>
    /// The licence check at start and while the application runs.
    /// </summary>
    public interface ILicenseManager
    {
        void HandleVijeoXDLicense();

        void RegisterVijeoXD();
    }
}
