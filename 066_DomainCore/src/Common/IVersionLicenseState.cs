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

    /// <summary>
    /// Implemented by the holder of the licence level that the licence check may change.
    /// </summary>
    public interface ILicenseStageChangeHandler
    {
        LicenseState ApplicationLicenseState { get; set; }
    }
}
