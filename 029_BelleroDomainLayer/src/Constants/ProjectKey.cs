/*
 * Holds string constants for keys and one file name in project data; Pointer alone is upper case,
 * so a case-sensitive lookup must use that exact spelling.
 */
namespace Bellero.DomainLayer.Constants
{
    public static class ProjectKey
    {
        public const string Brand = "Brand";
        public const string CreatedDateTime = "CreatedDateTime";
        public const string Guid = "Guid";
        /// <summary>
        /// MetadataFileName begins with an underscore and has no extension.
        /// </summary>
        public const string MetadataFileName = "_metadata";
        public const string ModifiedDateTime = "ModifiedDateTime";
        public const string Operation = "Operation";
        public const string Pointer = "POINTER";
        public const string Presentation = "Presentation";
        public const string ProjectSettings = "ProjectSettings";
        public const string Target = "Target";
        public const string Trigger = "Trigger";
        public const string VersionCreated = "VersionCreated";
        public const string VersionModified = "VersionModified";
    }
}
