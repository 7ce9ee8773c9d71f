/*
 * Key strings for path properties; where they overlap with IPath members, such as Path, MoveDx and
 * MoveDy, the strings equal those member names.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class PathPropertyKey
    {
        public const string Path = "Path";
        public const string Data = "Data";
        public const string Commands = "Commands";
        public const string Width = "Width";
        public const string Height = "Height";
        public const string MoveDx = "MoveDx";
        public const string MoveDy = "MoveDy";
    }
}
