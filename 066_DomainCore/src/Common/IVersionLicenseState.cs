using Bellero.Shared;

namespace Domain.Core.Common
{
    /// <summary>
    /// What the domain asks about the licence: its level and the licensed options.
    /// </summary>
    public interface IVersionLicenseState
    {
        LicenseState ApplicationLicenseState { get; }

        bool IsOpc { get; set; }

        bool IsExpress();

        bool IsProfessional();

        bool IsValid(string targetType);
    }
}
