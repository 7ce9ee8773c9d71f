/*
 * Pressure units, each with a Description key string; the line comments name the units.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
     /// <summary>
     /// Values run Pa 0 to at 5, then Torr is set to 7, so 6 is skipped and psi follows as 8.
     /// </summary>
     public enum UnitPressureList
    {
        //N/m2
        [Description("PI_PRESSURE_UNIT_PA")]
        Pa,
        // kN/m2
        [Description("PI_PRESSURE_UNIT_KPA")]
        kPa,
        // MN/m2
        [Description("PI_PRESSURE_UNIT_MPA")]
        MPa,
        // Bar
        [Description("PI_PRESSURE_UNIT_BAR")]
        bar,
        // Atmosphere
        [Description("PI_PRESSURE_UNIT_ATM")]
        atm,
        // at
        [Description("PI_PRESSURE_UNIT_AT")]
        at,     
        // torr
        [Description("PI_PRESSURE_UNIT_TORR")]
        Torr = 7,
        // psi
        [Description("PI_PRESSURE_UNIT_PSI")]
        psi
    }
}
