// Stand-in for Prism 7's region behaviors (Prism.Regions.Behaviors): the error raised when a control cannot host a region.
using System;

namespace Prism.Regions.Behaviors
{
    public class RegionCreationException : Exception
    {
        public RegionCreationException(string message)
            : base(message)
        {
        }
    }
}
