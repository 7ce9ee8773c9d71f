namespace Bellero.Core.ScreenDesign
{
    /// <summary>The state the screen editors share.</summary>
    public interface IScreenDesignContext
    {
        /// <summary>Commits the edits that are still pending in the screen editors.</summary>
        void CommitChanges();
    }
}
