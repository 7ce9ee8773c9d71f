/*
 * Warning payload carrying a message string fixed at construction and read through a get-only
 * property.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ApplicationLimitWarning : IEventSubscribeBase
    {
        public ApplicationLimitWarning(string message)
        {
            this.Message = message;
        }

        public string Limit { get; }

        public string Message { get; }
    }
}
