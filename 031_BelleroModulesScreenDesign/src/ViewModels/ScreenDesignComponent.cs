namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// The editor a screen container shows: the screen itself, its blocks or text script, or its
    /// local variables. None: the container has not chosen one yet.
    /// </summary>
    public enum ScreenDesignComponent
    {
        None,
        Screen,
        Blocks,
        Script,
        LocalVariable
    }
}
