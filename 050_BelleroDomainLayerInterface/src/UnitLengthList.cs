/*
 * Length units, values 0 (mm) to 7 (mi), metric first, each with a Description key string.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum UnitLengthList
    {
        [Description("PI_LENGTH_UNIT_MM")]
        mm,
        [Description("PI_LENGTH_UNIT_CM")]
        cm,
        [Description("PI_LENGTH_UNIT_M")]
        m,
        [Description("PI_LENGTH_UNIT_KM")]
        km,
        /// <summary>
        /// Capitalised because lower-case in is a C# keyword; the other members are lower-case.
        /// </summary>
        [Description("PI_LENGTH_UNIT_IN")]
        In,
        [Description("PI_LENGTH_UNIT_FT")]
        ft,
        [Description("PI_LENGTH_UNIT_YD")]
        yd,
        [Description("PI_LENGTH_UNIT_MI")]
        mi
    }
}
