namespace Bellero.DomainLayer.Constants
{
    /// <summary>
    /// The names of the script files (and data keys) that describe a graphic object: its view and
    /// its children.
    /// </summary>
    public static class FileTypes
    {
        public const string ViewFileType = "View";
        public const string ChildrenFileType = "Children";
    }
}
