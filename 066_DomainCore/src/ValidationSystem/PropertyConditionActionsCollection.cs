using System.Collections.Generic;

namespace Domain.Core.ValidationSystem
{
    /// <summary>The actions that the met conditions of an object's properties ask for, one entry per property.</summary>
    public class PropertyConditionActionsCollection : List<PropertyConditionActions>
    {
    }
}
