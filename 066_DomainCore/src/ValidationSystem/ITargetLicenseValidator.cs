namespace Domain.Core.ValidationSystem
{
    /// <summary>
    /// Tells whether the licence level allows a target (device) type.
    /// </summary>
    public interface ITargetLicenseValidator
    {
        bool IsExpress();

        bool IsProfessional();

        bool IsValid(string targetType);

        bool IsOpc();
    }
}
