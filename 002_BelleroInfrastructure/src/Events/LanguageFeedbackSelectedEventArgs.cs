/*
 * Mutable payload holding a region id and a text id. Both are zero until they are set.
 */
namespace Bellero.Infrastructure.Events
{
    public class LanguageFeedbackSelectedEventArgs
    {
        private int regionID;
        private int textID;

        public int RegionID
        {
            get { return regionID; }
            set { regionID = value; }
        }

        public int TextID
        {
            get { return textID; }
            set { textID = value; }
        }
    }
}
