/*
 * Temperature units, Celsius (0) and Fahrenheit (1), with Description key strings.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum UnitTempList
    {
        [Description("PI_TMP_UNIT_C")]
        C,
        [Description("PI_TMP_UNIT_F")]
        F,
    }
}
