/*
 * Holds the single string key for the theme model property.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class ModelPropertyKey
    {
        public const string Theme = "Theme";
    }
}
