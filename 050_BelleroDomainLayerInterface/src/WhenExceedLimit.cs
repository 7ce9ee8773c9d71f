/*
 * Actions on reaching a limit; None (2) has no Description key, unlike the other two.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum WhenExceedLimit : int
    {
        [Description("PI_WHENEXCEED_OVERWRITE")]
        OverwriteOldData,
        [Description("PI_WHENEXCEED_STOPLOGGING")]
        StopLogging,
        None
    }
}
