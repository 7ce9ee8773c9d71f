using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Count Start Time Types
    /// </summary>
    public enum CountStartTimes
    {
        /// <summary>
        /// Counting start type is log start
        /// </summary>
        [Description("PI_COUNTSTART_LOGSTART")]LoggingStart = 0,

        /// <summary>
        /// Counting start type is rtstart or real time start
        /// </summary>
        [Description("PI_COUNTSTART_RTSTART6")]RTStart6
    }
}
