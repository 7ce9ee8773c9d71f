/*
 * Enumerates numeric display formats as implicit values 0 to 12, whose order and numbers match the
 * NumericFormat constants one for one.
 */
namespace BRASANO.GalbeNor.Defines.Drawing
{
    public enum NumericDisplayFormat
    {
        NumericDisplayFormat_Decimal = 0,
        /// <summary>
        /// Each unassigned member takes the previous value plus one, so reordering or inserting
        /// members breaks that match.
        /// </summary>
        NumericDisplayFormat_Hex,
        NumericDisplayFormat_Octal,
        NumericDisplayFormat_Binary,
        NumericDisplayFormat_BCD,
        NumericDisplayFormat_Float,
        NumericDisplayFormat_FloatFixed,
        NumericDisplayFormat_FloatAuto,
        NumericDisplayFormat_FloatScientific,
        NumericDisplayFormat_String,
        NumericDisplayFormat_DateTime,
        NumericDisplayFormat_IPAddress,
        NumericDisplayFormat_KeypadDisplay,
    }
}
