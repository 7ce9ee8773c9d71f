/*
 * Holds -1 as the marker for a missing variable id; compare against it, not against zero.
 */
namespace Bellero.DomainLayer.Interface
{
    public static class VariableID
    {
        public const int VAR_ID_NOT_AVAILABLE = -1;
    }
}
