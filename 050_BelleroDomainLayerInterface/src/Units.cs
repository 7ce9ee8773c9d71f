/*
 * Time units: Secs 0, mins 1, hours 2, Hundredms 3; the smallest unit comes last, so values do not
 * sort by length.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum Units : int
    {
        [Description("PI_TIME_UNIT_SEC")]
        Secs,
        [Description("PI_TIME_UNIT_MINS")]
        mins,
        [Description("PI_TIME_UNIT_HR")]
        hours,
        [Description("PI_TIME_UNIT_MS")]
        Hundredms
    }
}
