namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Requests validation of the target's properties (published when drivers, equipment or
    /// user groups change; the target revalidates its whole property collection).
    /// </summary>
    public struct ValidateTargetPropertyEvent : IEventSubscribeBase
    {
    }
}
