namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The different copy paste action types.
    /// </summary>
    public enum CopyPasteActionType
    {
        /// <summary>
        /// The None.
        /// </summary>
        None = 0,

        /// <summary>
        /// The Cut.
        /// </summary>
        Cut,

        /// <summary>
        /// the Copy.
        /// </summary>
        Copy,

        /// <summary>
        /// The Duplicate.
        /// </summary>
        Duplicate
    }
}
