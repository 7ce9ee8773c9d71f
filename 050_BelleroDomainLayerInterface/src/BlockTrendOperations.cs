namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Block Trend operation enum
    /// </summary>
    public enum BlockTrendOperations
    {
        /// <summary>
        /// The clear draw
        /// </summary>
        ClearDraw = 0,

        /// <summary>
        /// The clear
        /// </summary>
        Clear = 1,

        /// <summary>
        /// The draw
        /// </summary>
        Draw = 2
    }
}
