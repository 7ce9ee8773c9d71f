namespace Bellero.Modules.ScreenDesign.Interfaces
{
    /// <summary>The kinds of items of the screen-design explorer.</summary>
    public enum ScreenDesignExplorerItemType
    {
        ScreensFolder,
        Folder,
        MasterScreen,
        Screen,
        ContentsFolder,
        ContentFolder,
        Content,
        KeypadFolder,
        SystemNumericKeypad,
        SystemStringKeypad,
        ScriptsFolder,
        GlobalScripts
    }
}
