namespace Bellero.Core.Events
{
    /// <summary>Published when the selection in the current editor changed.</summary>
    public class SelectionContextChangedEventArgs
    {
        /// <summary>Whether the views that show the selection read it again even when the same objects stay selected.</summary>
        public bool ForceRefresh { get; set; }
    }
}
