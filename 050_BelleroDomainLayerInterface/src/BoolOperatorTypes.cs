namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Bool Operator Type Enumeration
    /// </summary>
    public enum BoolOperatorTypes
    {
        /// <summary>
        /// Set
        /// </summary>
        Set = 0,

        /// <summary>
        /// Reset
        /// </summary>
        Reset = 1,

        /// <summary>
        /// Toggle
        /// </summary>
        Toggle = 2
    }
}
