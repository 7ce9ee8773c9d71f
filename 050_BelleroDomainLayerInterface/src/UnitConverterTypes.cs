/*
 * Kinds of unit conversion, values 0 to 5 in declaration order, so reordering changes their
 * integers; each member's Description attribute holds a key string, not display text.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum UnitConverterTypes
    {
        [Description("PI_CONVTYPE_TEMP")]
        Temperature,
        [Description("PI_CONVTYPE_LEN")]
        Length,
        [Description("PI_CONVTYPE_WEIGHT")]
        Weight,
        [Description("PI_CONVTYPE_AREA")]
        Area,
        [Description("PI_CONVTYPE_PRESSURE")]
        Pressure,
        [Description("PI_CONVTYPE_VOLUME")]
        Volume
    }
}
