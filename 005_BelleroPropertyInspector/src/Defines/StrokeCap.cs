/*
 * Line end cap choices: flat, round or square.
 */
namespace Bellero.PropertyInspector.Defines
{
    public enum StrokeCap
    {
        Flat,
        Round,
        Square,
    }
}
