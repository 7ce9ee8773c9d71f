namespace Bellero.DomainLayer.Constants
{
    /// <summary>
    /// This class holds the constant integer values defined in the platform.
    /// </summary>
    public static class IntegerConstants
    {
        /// <summary>
        /// This is the maximum variable array dimension allowed.
        /// </summary>
        public const int MaxVariableCount = 2048;

        /// <summary>
        /// This is the minimum variable array dimension allowed.
        /// </summary>
        public const int MinVariableDimension = 0;
    }
}
