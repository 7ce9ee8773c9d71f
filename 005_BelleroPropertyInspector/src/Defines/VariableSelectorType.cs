/*
 * Selector kinds for variables: none, level or bool.
 */
namespace Bellero.PropertyInspector.Defines
{
    public enum VariableSelectorType
    {
        None,
        Level,
        Bool
    }
}
