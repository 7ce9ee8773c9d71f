namespace Domain.Core.Common
{
    /// <summary>The arguments of an event that the event manager carries from its publisher to its subscribers.</summary>
    public interface IEventPayload
    {
    }
}
