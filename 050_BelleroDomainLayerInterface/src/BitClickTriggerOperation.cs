namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Bit click trigger operation enum
    /// </summary>
    public enum BitClickTriggerOperation
    {
        /// <summary>
        /// The set
        /// </summary>
        Set = 0,

        /// <summary>
        /// The reset
        /// </summary>
        Reset = 1,

        /// <summary>
        /// The toggle
        /// </summary>
        Toggle = 2,

        /// <summary>
        /// The momentary on
        /// </summary>
        MomentaryOn = 10,

        /// <summary>
        /// The momentary off
        /// </summary>
        MomentaryOff = 11,

        /// <summary>
        /// The set of a local target (a click trigger operation of the older screen generator)
        /// </summary>
        LocalSet,

        /// <summary>
        /// The set of a global target (a click trigger operation of the older screen generator)
        /// </summary>
        GlobalSet
    }
}
