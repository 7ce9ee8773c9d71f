using System.Collections.Generic;

namespace Domain.Core.ValidationSystem
{
    /// <summary>The actions of the met conditions of one property, in the order of its conditions.</summary>
    public class PropertyConditionActions : List<ConditionAction>
    {
        public PropertyConditionActions(string propertyFullName)
        {
            PropertyFullName = propertyFullName;
        }

        public string PropertyFullName { get; }
    }
}
