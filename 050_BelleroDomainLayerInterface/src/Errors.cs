namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Validation Errors
    /// </summary>
    public enum Errors
    {
        /// <summary>
        /// The out of range
        /// </summary>
        OutOfRange = 0,

        /// <summary>
        /// The string length over
        /// </summary>
        StringLengthOver = 1,

        /// <summary>
        /// The invalid characters
        /// </summary>
        InvalidCharacters = 2
    }
}
