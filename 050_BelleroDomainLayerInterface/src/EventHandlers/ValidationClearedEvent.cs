namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Announces that every validation rule announced so far is dropped; it carries no data.
    /// </summary>
    public struct ValidationClearedEvent : IEventSubscribeBase
    {
    }
}
