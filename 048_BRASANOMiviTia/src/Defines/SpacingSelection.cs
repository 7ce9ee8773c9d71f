/*
 * Whether spacing is picked with the mouse or entered manually.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum SpacingSelection
    {
        ByMouse, Manual
    }
}
