/*
 * Extends IVersionLicenseState with the application's identity, part and serial numbers, issuer,
 * licensing flags and a list of blocked features. ApplyRestrictions and RemoveRestrictions take no
 * arguments and return nothing, so they work only from the state the manager already holds.
 * Several properties carry StateElementIgnore, while ApplicationName, CompanyName, Issuer,
 * PartNumber, SerialNumber, IsDeveloperVersion and Waite do not.
 */
#region Using Directives

using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System.Collections.Generic;

#endregion

namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// Represents the Interface of VersionManager
    /// </summary>
    public interface IVersionManager : IVersionLicenseState
    {
        // Properties
        string ApplicationName { get; set; }

        /// <summary>
        /// ApplicationVersion and VersionDeterminant are the only read-only members, and both carry
        /// StateElementIgnore.
        /// </summary>
        [StateElementIgnore]
        string ApplicationVersion { get; }

        [StateElementIgnore]
        List<ImagineFeatures> BlockedFeatureList { get; set; }
        string CompanyName { get; set; }

        [StateElementIgnore]
        string InstallerVersion { get; set; }
        bool IsDeveloperVersion { get; set; }

        [StateElementIgnore]
        bool IsDownload { get; set; }

        [StateElementIgnore]
        bool IsOpc { get; set; }
        string Issuer { get; set; }

        [StateElementIgnore]
        bool IsWebBrowser { get; set; }

        [StateElementIgnore]
        bool LicensedVersion { get; set; }
        string PartNumber { get; set; }
        string SerialNumber { get; set; }

        [StateElementIgnore]
        string UserName { get; set; }

        [StateElementIgnore]
        string VersionDeterminant { get; }
        bool Waite { get; set; }

        // Methods
        void ApplyRestrictions();
        void RemoveRestrictions();
    }
}
