/*
 * Pairs the product and licence data with an optional site address for the about box to show. The
 * constructor rejects a null product or licence, so the dialog can read both without null checks.
 */
using System;

namespace JaldeMex.BrandIdentity.AboutBox
{
    /// <summary>What the about box shows: the product, its licence and the vendor's site.</summary>
    public interface IAboutViewModel
    {
        ISoftwareInfo SoftwareInfo { get; }

        ILicenseInfo LicenseInfo { get; }

        string SiteUrl { get; }
    }

    public class AboutViewModel : IAboutViewModel
    {
        public AboutViewModel(ISoftwareInfo softwareInfo, ILicenseInfo licenseInfo)
        {
            SoftwareInfo = softwareInfo ?? throw new ArgumentNullException(nameof(softwareInfo));
            LicenseInfo = licenseInfo ?? throw new ArgumentNullException(nameof(licenseInfo));
        }

        public ISoftwareInfo SoftwareInfo { get; }

        public ILicenseInfo LicenseInfo { get; }

        /// <summary>
        /// May stay null or empty; the dialog then omits the site link.
        /// </summary>
        public string SiteUrl { get; set; }
    }
}
