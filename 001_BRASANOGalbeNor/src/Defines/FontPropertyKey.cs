/*
 * String keys for font properties, with a nested set for attributes. Most values equal their
 * constant's name, but ShadowColor is "Color" and ShadowEnabled is "Enabled", so a lookup must use
 * the value, not the constant name.
 */
using System;

namespace BRASANO.GalbeNor.Defines
{
    public static class FontPropertyKey
    {
        public const string Attribute = "Attribute";
        public const string Size = "Size";
        public const string Type = "Type";
        public const string Vertical = "Vertical";

        public static class AttributePropertyKey
        {
            public const string Bold = "Bold";
            public const string Italic = "Italic";
            public const string Shadow = "Shadow";
            public const string ShadowColor = "Color";
            public const string ShadowEnabled = "Enabled";
            public const string Underline = "Underline";
        }
    }
}
