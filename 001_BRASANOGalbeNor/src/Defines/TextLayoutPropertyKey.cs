/*
 * Key strings for text layout settings; apart from the TextLayout key itself, each string equals
 * the name of one of the ten ITextLayout properties.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class TextLayoutPropertyKey
    {
        public const string TextLayout = "TextLayout";
        public const string HorizontalAlignment = "HorizontalAlignment";
        public const string VerticalAlignment = "VerticalAlignment";
        public const string PaddingLeft = "PaddingLeft";
        public const string PaddingTop = "PaddingTop";
        public const string PaddingRight = "PaddingRight";
        public const string PaddingBottom = "PaddingBottom";
        public const string LineSpacing = "LineSpacing";
        public const string Direction = "Direction";
        public const string Wrap = "Wrap";
        public const string RichText = "RichText";
    }
}
