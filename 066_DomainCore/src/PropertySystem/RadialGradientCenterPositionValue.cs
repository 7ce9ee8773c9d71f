using System.Collections.Generic;

namespace Domain.Core.PropertySystem
{
    /// <summary>A radial gradient's centre as its editor gives it: the position, and the properties (by full name) set with it.</summary>
    public class RadialGradientCenterPositionValue
    {
        public int Value { get; set; }

        public IDictionary<string, int> AdditionalValues { get; } = new Dictionary<string, int>();
    }
}
