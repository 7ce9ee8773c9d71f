using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Specify whether to allow access from other targets.
    /// </summary>
    public enum DataSharing
    {
        /// <summary>
        /// Specify not to read/write other targets.
        /// </summary>
        [Description("PI_DATASHARING_NONE")] None = 0,

        /// <summary>
        /// Specify to allow other survers to read the specfied variable.
        /// </summary>
        [Description("PI_DATASHARING_READONLY")] ReadOnly = 1,

        /// <summary>
        /// Reserved.
        /// </summary>
        [Description("PI_DATASHARING_READWRITE_ENUM")] ReadWrite = 3
    }
}
