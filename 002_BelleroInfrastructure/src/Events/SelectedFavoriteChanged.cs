/*
 * Prism event that carries a bool flag from publisher to subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SelectedFavoriteChanged : PubSubEvent<bool>
    {
    }
}
