namespace Bellero.DomainLayer.Interface.EventHandlers
{
    /// <summary>
    /// Published when the target turns the automatic logout off; it carries nothing.
    /// </summary>
    public class AutoLogoutDisabledEvent : IEventSubscribeBase
    {
    }
}
