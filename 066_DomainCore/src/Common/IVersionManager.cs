using Domain.Core.Common;

namespace Bellero.Shared
{
    /// <summary>
    /// The licence data of the running application, filled by the licence check, and the restrictions it implies.
    /// </summary>
    public interface IVersionManager
    {
        LicenseState ApplicationLicenseState { get; }

        string CompanyName { get; set; }

        string Issuer { get; set; }

        string PartNumber { get; set; }

        string SerialNumber { get; set; }

        string UserName { get; set; }

        bool LicensedVersion { get; set; }

        bool IsDeveloperVersion { get; set; }

        bool IsDownload { get; set; }

        bool IsOpc { get; set; }

        bool IsWebBrowser { get; set; }

        string VersionDeterminant { get; }

        void ApplyRestrictions();

        void RemoveRestrictions();
    }
}
