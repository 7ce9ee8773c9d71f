using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Boolean Condition Enumeration
    /// </summary>
    public enum Condition
    {
        /// <summary>
        /// The on
        /// </summary>
        [Description("PI_CONDITION_ON")] ON = 0,

        /// <summary>
        /// The off
        /// </summary>
        [Description("PI_CONDITION_OFF")] OFF = 1,

        /// <summary>
        /// The on change
        /// </summary>
        [Description("PI_CONDITION_ONCHANGE")] OnChange = 2
    }
}
