/*
 * Abstract base that stores one payload of type T, set once by the protected constructor.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public abstract class EventSubscriber<T> : IEventSubscriber<T>, IEventSubscribeBase
    {
        protected EventSubscriber(T eventArgs)
        {
            this.EventArgs = eventArgs;
        }

        public T EventArgs { get; }
    }
}
