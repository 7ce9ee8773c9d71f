/*
 * Prism event whose payload is a FavoriteChangedEventArgs instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class OnFavoriteChanged : PubSubEvent<FavoriteChangedEventArgs>
    {
    }
}
