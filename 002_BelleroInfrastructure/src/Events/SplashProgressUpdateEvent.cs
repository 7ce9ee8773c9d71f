/*
 * Prism event whose payload carries a progress message and a double progress value, both settable
 * and unchecked.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SplashProgressUpdateEvent : PubSubEvent<SplashProgressUpdateEventArgs>
    {
    }

    public class SplashProgressUpdateEventArgs
    {
        public string ProgressMessage { get; set; }

        public double ProgressValue { get; set; }
    }
}
