namespace Bellero.Core.Events
{
    /// <summary>Published when the active document or tool of the shell has changed (it carries no data).</summary>
    public class ActiveContentChangedEventArgs
    {
    }
}
