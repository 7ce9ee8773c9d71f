/*
 * Axis argument taken by the Distribute methods of the interfaces.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum PlacementOrientation
    {
        Horizontal, Vertical
    }
}
