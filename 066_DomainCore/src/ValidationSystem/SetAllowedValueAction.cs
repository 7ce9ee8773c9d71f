using System.Collections.Generic;
using Domain.Core.PropertySystem;

namespace Domain.Core.ValidationSystem
{
    /// <summary>A <see cref="ConditionActionType.SetAllowedEnum"/> action: the values the editor of an enum property offers.</summary>
    public class SetAllowedValueAction : ConditionAction
    {
        public SetAllowedValueAction()
        {
            ActionType = ConditionActionType.SetAllowedEnum;
        }

        public IList<EnumValueDefinition> AllowedEnums { get; set; } = new List<EnumValueDefinition>();
    }
}
