using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Condition type enumeration
    /// </summary>
    public enum ConditionTypes
    {
        /// <summary>
        /// Value Change
        /// </summary>
        [Description("PI_CONDITIONTYPE_VALUECHANGE")] ValueChange = 0,

        /// <summary>
        /// Periodic
        /// </summary>
        [Description("PI_CONDITIONTYPE_PERIODIC")] Periodic = 1,

        /// <summary>
        /// Script
        /// </summary>
        [Description("PI_CONDITIONTYPE_SCRIPT")] Script = 2
    }
}
