/*
 * String keys for the width and height properties; each value equals its constant's name.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class GlobalPropertyKey
    {
        public const string Height = "Height";
        public const string Width = "Width";
    }
}
