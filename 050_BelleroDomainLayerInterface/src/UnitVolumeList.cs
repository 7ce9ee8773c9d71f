/*
 * Volume units, 29 members with implicit values 0 to 28: litre-based metric units, then gallons,
 * cubic metric units, cubic and acre measures, then US and UK variants placed side by side.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    public enum UnitVolumeList
    {
        [Description("PI_VOLUNIT_ML")]
        ml,
        [Description("PI_VOLUNIT_CL")]
        cl,
        [Description("PI_VOLUNIT_DL")]
        dl,
        [Description("PI_VOLUNIT_L")]
        l,
        /// <summary>
        /// Gallon variants take values 4 to 6; their keys use different spellings from the member
        /// names, so keys cannot be built from member names.
        /// </summary>
        [Description("PI_VOLUNIT_GAL_LQ")]
        Gal_US_Lqd,
        [Description("PI_VOLUNIT_GAL_DRY")]
        Gal_US_Dry,
        [Description("PI_VOLUNIT_GAL_UK")]
        Gal_UK,
        /// <summary>
        /// Cubic metric units follow at values 7 to 10.
        /// </summary>
        [Description("PI_VOLUNIT_MM3")]
        mm3,
        [Description("PI_VOLUNIT_CM3")]
        cm3,
        [Description("PI_VOLUNIT_M3")]
        m3,
        [Description("PI_VOLUNIT_KM3")]
        km3,
        [Description("PI_VOLUNIT_CU_IN")]
        CU_IN,
        [Description("PI_VOLUNIT_CU_FT")]
        CU_FT,
        [Description("PI_VOLUNIT_AC_FT")]
        AC_FT,
        [Description("PI_VOLUNIT_BU_US")]
        BU_US,
        [Description("PI_VOLUNIT_BU_UK")]
        BU_UK,
        [Description("PI_VOLUNIT_FL_OZ_US")]
        FL_OZ_US,
        [Description("PI_VOLUNIT_FL_OZ_UK")]
        FL_OZ_UK,
        [Description("PI_VOLUNIT_GI_US")]
        GI_US,
        [Description("PI_VOLUNIT_GI_UK")]
        GI_UK,
        /// <summary>
        /// From here each measure is split into US liquid, US dry and UK members, e.g. PT_US_Liquid
        /// 20, PT_US_Dry 21, PT_UK 22.
        /// </summary>
        [Description("PI_VOLUNIT_PT_US_LQD")]
        PT_US_Liquid,
        [Description("PI_VOLUNIT_PT_US_DRY")]
        PT_US_Dry,
        [Description("PI_VOLUNIT_PT_UK")]
        PT_UK,
        [Description("PI_VOLUNIT_QT_US_LQD")]
        QT_US_Liquid,
        [Description("PI_VOLUNIT_QT_US_DRY")]
        QT_US_Dry,
        [Description("PI_VOLUNIT_QT_UK")]
        QT_UK,
        [Description("PI_VOLUNIT_BL_US_LQD")]
        BL_US_Liquid,
        [Description("PI_VOLUNIT_BL_US_DRY")]
        BL_US_Dry,
        /// <summary>
        /// Last member, value 28; units appended after it leave the existing values unchanged.
        /// </summary>
        [Description("PI_VOLUNIT_BL_UK")]
        BL_UK
    }
}
