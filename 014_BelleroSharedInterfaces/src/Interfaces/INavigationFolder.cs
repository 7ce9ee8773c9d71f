namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Navigation folders are virtual folders but appear in a designer for us to make them easier
    /// to manage for our end users.  We inherit them as a mark-up.  So the resulting TypeName will be
    /// PropertyObjectModelFolder but will represent a Frame or a ListBox or a Custom type for our
    /// end-users.
    /// </summary>
    public interface INavigationFolder
    {
        /// <summary>
        /// The unique id of the navigation folder.  NOTE!  There is another Id on IPropertyObject that is not the same
        /// but generally is set to this value when loaded from a xml file or DataModel file as there was logic at the time
        /// to use it.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Returns the loaded folder if any.
        /// </summary>
        /// <param name="folderId">UID of the PropertyObject Folder to return</param>
        /// <returns>The PropertyObject Folder or null</returns>
        IPropertyObject GetLoadedFolder(object folderId);
    }
}
