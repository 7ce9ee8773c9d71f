using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Click trigger operation Type Enumeration
    /// </summary>
    public enum ClickTriggerOperationType
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("NONE")]None = 0,

        /// <summary>
        /// Bit
        /// </summary>
        [Description("CLICKTRIGGEROPERATIONTYPE_BIT")] Bit = 1,

        /// <summary>
        /// Word
        /// </summary>
        [Description("WORD")]Word = 2,

        /// <summary>
        /// String
        /// </summary>
        [Description("PI_STRING")] String = 3,

        /// <summary>
        /// Screen Change Click Trigger Operation
        /// </summary>
        [Description("ScreenChange")] ScreenChange = 4,

        /// <summary>
        /// ContentChangeClickTriggerOperation
        /// </summary>
        [Description("ContentChange")] ContentChange = 5,
    }
}
