/*
 * Alignment choices for Align: three horizontal and three vertical.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum AlignMode
    {
        Left, Center, Right, Top, Middle, Bottom
    }

}
