namespace Bellero.Modules.ScreenDesign.Interfaces
{
    /// <summary>The kinds of items of the screen-design explorer; the kinds before <see cref="Panel"/> take a new screen or content.</summary>
    public enum ScreenDesignExplorerItemType
    {
        ScreensFolder,
        Folder,
        MasterScreen,
        Screen,
        ContentsFolder,
        ContentFolder,
        Content,
        Panel,
        KeypadFolder,
        SystemNumericKeypad,
        SystemStringKeypad,
        ScriptsFolder,
        GlobalScripts
    }
}
