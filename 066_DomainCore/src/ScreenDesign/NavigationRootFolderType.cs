namespace Domain.Core
{
    /// <summary>
    /// The roots of the screen-design tree an object belongs to: the screens (with their folders and
    /// master screens) or the contents; the system keypads and scripts have roots of their own.
    /// </summary>
    public enum NavigationRootFolderType
    {
        Screens,
        Contents,
        Module,
        BpScripts,
        UserScreens,
        CommonScreens,
        Screen = Screens,
        Content = Contents,
        ScreensFolder = Screens,
        ContentsFolder = Contents
    }
}
