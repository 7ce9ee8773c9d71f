/*
 * Internal integer codes for visibility: visible 0, hidden 1, collapsed 2.
 */
namespace BRASANO.GalbeNor.Defines
{
    internal static class Visibility
    {
        public const int Visible = 0;
        public const int Hidden = 1;
        public const int Collapsed = 2;
    }
}
