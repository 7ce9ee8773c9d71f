using Bellero.Shared;


namespace Domain.Core.Common
{
    /// <summary>
    /// What the domain asks about the licence: its level and the licensed options. The licence state is also the version manager.
    /// </summary>
    public interface IVersionLicenseState : IVersionManager
    {
        LicenseState ApplicationLicenseState { get; }

        bool IsOpc { get; set; }

        bool IsExpress();

        bool IsProfessional();

        bool IsValid(string targetType);
    }
}
