/*
 * Key strings for shadow settings; HorizontalAlignment and VerticalAlignment hold the same strings
 * as the TextLayoutPropertyKey entries, so the key alone does not tell the groups apart.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class ShadowPropertyKey
    {
        public const string Shadow = "Shadow";
        public const string Enabled = "Enabled";
        public const string HorizontalThickness = "HorizontalThickness";
        public const string VerticalThickness = "VerticalThickness";
        public const string Color = "Color";
        public const string HorizontalAlignment = "HorizontalAlignment";
        public const string VerticalAlignment = "VerticalAlignment";
    }
}
