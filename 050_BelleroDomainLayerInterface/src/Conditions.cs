using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Conditions enumeration
    /// </summary>
    public enum Conditions
    {
        /// <summary>
        /// Equal
        /// </summary>
        [Description("PI_CONDITION_EQ")] EQ = 0,

        /// <summary>
        /// Not Equal
        /// </summary>
        [Description("PI_CONDITION_NEQ")] NEQ = 1,

        /// <summary>
        /// Greater Than
        /// </summary>
        [Description("PI_CONDITION_GT")] GT = 2,

        /// <summary>
        /// Less Than
        /// </summary>
        [Description("PI_CONDITION_LT")] LT = 3,

        /// <summary>
        /// Greater Than Equal
        /// </summary>
        [Description("PI_CONDITION_GTE")] GTE = 4,

        /// <summary>
        /// Less Than Equal
        /// </summary>
        [Description("PI_CONDITION_LTE")] LTE = 5,

        /// <summary>
        /// Equal, under the name a criteria value writes into the runtime's condition
        /// </summary>
        Equal = 6,

        /// <summary>
        /// Not equal, under the name a criteria value writes into the runtime's condition
        /// </summary>
        NotEqual = 7
    }
}
