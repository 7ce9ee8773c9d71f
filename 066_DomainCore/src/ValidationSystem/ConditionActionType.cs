namespace Domain.Core.ValidationSystem
{
    /// <summary>What a met condition does to the editor of a property.</summary>
    public enum ConditionActionType
    {
        Visible,
        NotVisible,
        Editable,
        NotEditable,

        /// <summary>Hides the editor of a property whose allowed values the condition narrows to none.</summary>
        NotVisibleAllowedEnum,

        /// <summary>Reloads the editor's value.</summary>
        Update,

        /// <summary>Narrows the values the editor offers to those of a <see cref="SetAllowedValueAction"/>.</summary>
        SetAllowedEnum
    }
}
