namespace Bellero.DomainLayer
{
    /// <summary>
    /// Folders of the project cache that the compatibility migrators walk.
    /// </summary>
    internal static class HMIMigrationFilesAndDirectories
    {
        public const string ScreensDirectory = "Screens";
        public const string ContentsDirectory = "Contents";
    }
}
