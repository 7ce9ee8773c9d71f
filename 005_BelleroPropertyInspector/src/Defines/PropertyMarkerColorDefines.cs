/*
 * Two fixed RGB marker colours for properties tied to a language binding table, one for the ID and
 * one for the text.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Bellero.PropertyInspector.Defines
{
    public static class PropertyMarkerColorDefines
    {
        public static Color LanguageBindingTableIDMarkerColor = Color.FromRgb(139, 0, 139);

        public static Color LanguageBindingTableTextMarkerColor = Color.FromRgb(255, 20, 147);

    }
}
