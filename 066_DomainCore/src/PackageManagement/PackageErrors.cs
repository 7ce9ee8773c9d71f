namespace Domain.Core.PackageManagement
{
    /// <summary>The messages of the errors a project package fails to open with; the designer tells them apart by the message.</summary>
    public static class PackageErrors
    {
        public const string CorruptedPackageZipSlip = "The package holds an entry outside of its folder.";

        public const string MetadataFileMissing = "The package holds no metadata.";

        public const string MetadataEmpty = "The metadata of the package is empty.";

        public const string InvalidSignatureOrPassword = "The signature or the password of the package is invalid.";
    }
}
