/*
 * LanguageRegionChanged wraps LanguageRegionChangedArgs, which holds a region id, a name and a
 * value as public mutable fields.
 */
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageRegionChanged : EventSubscriber<LanguageRegionChangedArgs>
    {
        public LanguageRegionChanged(LanguageRegionChangedArgs e) : base(e)
        {
        }
    }

    public class LanguageRegionChangedArgs : EventArgs
    {
        public string Name;
        public int RegionId;
        public string Value;

        /// <summary>
        /// The constructor takes the region id first, then the name, then the value.
        /// </summary>
        public LanguageRegionChangedArgs(int regionId, string name, string value)
        {
            RegionId = regionId;
            Name = name;
            Value = value;
        }
    }
}
