/*
 * Weight units, values mg 0 to Lbs 4, metric before imperial.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum UnitWeightList
    {
        [Description("PI_UNIT_WEIGHT_MG")]
        mg,
        [Description("PI_UNIT_WEIGHT_G")]
        g,
        [Description("PI_UNIT_WEIGHT_KG")]
        kg,
        [Description("PI_UNIT_WEIGHT_OZ")]
        Oz,
        /// <summary>
        /// The key ends in LBZ while the member is Lbs, so keys follow their own spelling.
        /// </summary>
        [Description("PI_UNIT_WEIGHT_LBZ")]
        Lbs
    }
}
