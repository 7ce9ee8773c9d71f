using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// to data of the boolean conversion type.
    /// </summary>
    public enum BooleanToData
    {
        /// <summary>
        /// The false
        /// </summary>
        [Description("PI_BOOL_FALSE")] False = 0,

        /// <summary>
        /// The true
        /// </summary>
        [Description("PI_BOOL_TRUE")] True = 1
    }
}
