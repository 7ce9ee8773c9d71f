/*
 * Seven node kinds separating folders, screens, master screens and contents.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum ScreenFolderType
    {
        ScreensFolder, ContentsFolder, FirstLevelFolder, Folder, Screen, MasterScreen, Content
    }
}
