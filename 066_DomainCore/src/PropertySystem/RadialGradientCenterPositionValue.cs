using System.Collections.Generic;

namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// The centre of a radial gradient as its editor gives it: the value of the edited property, and the other properties
    /// (by full name) that move with it.
    /// </summary>
    public class RadialGradientCenterPositionValue
    {
        public object Value { get; set; }

        public IDictionary<string, object> AdditionalValues { get; } = new Dictionary<string, object>();
    }
}
