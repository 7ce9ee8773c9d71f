/*
 * Grid display choices: no grid, a line grid or a dot grid.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    public enum GridMode
    {
        None, Line, Dot
    }
}
