namespace Domain.Core.ValidationSystem
{
    /// <summary>One thing a met condition does to the editor of a property.</summary>
    public class ConditionAction
    {
        public ConditionActionType ActionType { get; set; }
    }
}
