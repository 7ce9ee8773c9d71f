namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The available comparison types available for data sharing.
    /// </summary>
    public enum ComparisonType
    {
        /// <summary>
        /// Compares if its equal
        /// </summary>
        Equal = 0,

        /// <summary>
        /// Compares if it does not equal.
        /// </summary>
        NotEqual = 1,

        /// <summary>
        /// Less than comparison.
        /// </summary>
        LessThan = 2,

        /// <summary>
        /// Less than equal comparison.
        /// </summary>
        LessThanEqual = 3,

        /// <summary>
        /// Greater than comparison.
        /// </summary>
        GreaterThan = 4,

        /// <summary>
        /// Greater than equal comparison.
        /// </summary>
        GreaterThanEqual = 5,

        /// <summary>
        /// Blank comparison, start time and end time are placeholders.
        /// </summary>
        Blank = 6
    }
}
