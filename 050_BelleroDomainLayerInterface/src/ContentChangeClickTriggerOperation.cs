using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Content Change Click Operation Type Enumeration
    /// </summary>
    public enum ContentChangeClickTriggerOperation
    {
        /// <summary>
        /// Previous
        /// </summary>
        [Description("CLICKTRIGGEROPERATION_PREVIOUS")] Previous = 0,

        /// <summary>
        /// Specific ID
        /// </summary>
        [Description("CLICKTRIGGEROPERATION_SPECIFICID")] SpecificID = 1,

        /// <summary>
        /// Next
        /// </summary>
        Next = 2
    }
}
