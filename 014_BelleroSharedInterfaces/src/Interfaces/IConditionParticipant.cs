namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// A property that takes part in a condition: a condition executor reads its name and value and
    /// shows, hides, enables or disables it.
    /// </summary>
    public interface IConditionParticipant : IProperty
    {
        bool IsPropertyInputEnabled { get; set; }

        bool IsPropertyVisible { get; set; }
    }
}
