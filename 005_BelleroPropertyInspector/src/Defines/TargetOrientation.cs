/*
 * Target orientation choices: landscape or portrait.
 */
namespace Bellero.PropertyInspector.Defines
{
    public enum TargetOrientation
    {
        Landscape,
        Portrait,
    }
}
