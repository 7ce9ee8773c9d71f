namespace Bellero.Core.Events
{
    /// <summary>Published when the selection in the current editor changed.</summary>
    public class SelectionContextChangedEventArgs
    {
    }
}
