/*
 * Holds the single string key for the display type layout property.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class LayoutPropertyKey
    {
        public const string DisplayType = "DisplayType";
    }
}
