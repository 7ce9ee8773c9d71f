namespace Bellero.Core.ViewManagement
{
    /// <summary>The shell's manager of the docked views (documents and tools) that the screen controllers open.</summary>
    public interface IViewManager
    {
    }
}
