using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Token handed out for a subscription; disposing it ends the subscription.
    /// </summary>
    public interface IEventSubscriptionToken : IDisposable
    {
    }
}
