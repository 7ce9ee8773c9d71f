/*
 * String keys for content display properties; each value equals its constant's name.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class ContentDisplayPropertyKey
    {
        public const string ContentId = "ContentId";
        public const string ContentIdList = "ContentIdList";
        public const string SlideNumber = "SlideNumber";
    }
}
