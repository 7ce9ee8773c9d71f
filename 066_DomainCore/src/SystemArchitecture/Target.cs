using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.SystemArchitecture
{
    /// <summary>The panel a project runs on, with its settings.</summary>
    public class Target : PropertyObject
    {
        public Target()
        {
            Type = ObjectType.Target;
        }
    }
}
