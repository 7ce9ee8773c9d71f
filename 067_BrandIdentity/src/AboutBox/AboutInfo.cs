using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace JaldeMex.BrandIdentity.AboutBox
{
    /// <summary>The copyright line of the about box.</summary>
    public interface ICopyrightInfo
    {
        string CompanyName { get; }

        string Year { get; }
    }

    public class CopyrightInfo : ICopyrightInfo
    {
        public CopyrightInfo(string companyName, string year)
        {
            CompanyName = companyName;
            Year = year;
        }

        public string CompanyName { get; }

        public string Year { get; }

        public override string ToString() => $"© {Year} {CompanyName}";
    }

    /// <summary>A component of the product and its version, listed under the product.</summary>
    public class SoftwareComponentInfo
    {
        public SoftwareComponentInfo(string name, string version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public string Version { get; }
    }

    /// <summary>The product the about box describes.</summary>
    public interface ISoftwareInfo
    {
        string Name { get; }

        string Version { get; }

        string Description { get; }

        Uri LogoUri { get; }

        Uri ProductImageUri { get; }

        ICopyrightInfo Copyright { get; }

        IList<SoftwareComponentInfo> Subcomponents { get; }
    }

    public class SoftwareInfo : ISoftwareInfo
    {
        /// <summary>
        /// Description and ProductImageUri are not constructor arguments; they stay null unless set
        /// afterwards.
        /// </summary>
        public SoftwareInfo(string name, string version, Uri logoUri, ICopyrightInfo copyright)
        {
            Name = name;
            Version = version;
            LogoUri = logoUri;
            Copyright = copyright;
        }

        public string Name { get; }

        public string Version { get; }

        public string Description { get; set; }

        public Uri LogoUri { get; }

        public Uri ProductImageUri { get; set; }

        public ICopyrightInfo Copyright { get; }

        /// <summary>
        /// The list starts empty and has no setter, so callers add components to this same
        /// instance, and the dialog lists them in the order they were added.
        /// </summary>
        public IList<SoftwareComponentInfo> Subcomponents { get; } = new List<SoftwareComponentInfo>();
    }

    /// <summary>The licence line of the about box and the action that registers the product.</summary>
    public interface IRegistrationInfo
    {
        string LicenseName { get; }

        string LicenseHolder { get; }

        string RegisterText { get; }

        /// <summary>
        /// Settable after construction so the command can be attached later; while it is null, the
        /// about box shows the licence line without a register button.
        /// </summary>
        ICommand Register { get; set; }
    }

    public class RegistrationInfo : IRegistrationInfo
    {
        public RegistrationInfo(string licenseName, string licenseHolder, string registerText)
        {
            LicenseName = licenseName;
            LicenseHolder = licenseHolder;
            RegisterText = registerText;
        }

        public string LicenseName { get; }

        public string LicenseHolder { get; }

        public string RegisterText { get; }

        public ICommand Register { get; set; }
    }

    /// <summary>The licence the product runs under and its licence agreements (language, file path).</summary>
    public interface ILicenseInfo
    {
        IRegistrationInfo Registration { get; }

        bool IsLicensed { get; }

        string UserName { get; }

        string CompanyName { get; }

        string SerialNumber { get; }

        string PartNumber { get; }

        /// <summary>
        /// Each entry pairs a language (Item1) with a file path (Item2).
        /// </summary>
        IList<Tuple<string, string>> Eulas { get; }

        Tuple<string, string> SelectedEula { get; set; }

        void AddEula(string language, string filePath);
    }

    public class LicenseInfo : ILicenseInfo
    {
        public LicenseInfo(IRegistrationInfo registration, bool isLicensed, string userName, string companyName, string serialNumber, string partNumber)
        {
            Registration = registration;
            IsLicensed = isLicensed;
            UserName = userName;
            CompanyName = companyName;
            SerialNumber = serialNumber;
            PartNumber = partNumber;
        }

        public IRegistrationInfo Registration { get; }

        public bool IsLicensed { get; }

        public string UserName { get; }

        public string CompanyName { get; }

        public string SerialNumber { get; }

        public string PartNumber { get; }

        public IList<Tuple<string, string>> Eulas { get; } = new List<Tuple<string, string>>();

        /// <summary>
        /// Nothing here links this to Eulas: AddEula does not select anything, and a value set here
        /// need not be one of the added entries. The about box shows an agreement link only while
        /// this is non-null.
        /// </summary>
        public Tuple<string, string> SelectedEula { get; set; }

        /// <summary>
        /// Appends without checking, so the same language can be added more than once.
        /// </summary>
        public void AddEula(string language, string filePath) => Eulas.Add(Tuple.Create(language, filePath));
    }
}
