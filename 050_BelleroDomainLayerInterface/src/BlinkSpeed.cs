namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Blink Speed Enum
    /// </summary>
    public enum BlinkSpeed
    {
        /// <summary>
        /// This value specify High
        /// </summary>
        High = 0,

        /// <summary>
        /// This value specify High-Medium
        /// </summary>
        HighMedium = 1,

        /// <summary>
        /// This value specify Medium
        /// </summary>
        Medium = 2,

        /// <summary>
        /// This value specify Medium-Low
        /// </summary>
        MediumLow = 3,

        /// <summary>
        /// This value specify Low
        /// </summary>
        Low = 4
    }
}
