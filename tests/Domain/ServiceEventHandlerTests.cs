using System.Collections.Generic;
using System.Reflection;
using Bellero.DomainLayer.EventHandlers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Xunit;

namespace Bellero.Tests.Domain
{
    public class ServiceEventHandlerTests
    {
        private sealed class Recorder
        {
            public readonly List<int> NewIds = new List<int>();

            public void OnIdChanged(IdChangedEvent e) => this.NewIds.Add(e.EventArgs.NewId);
        }

        // The domain layer hands every service the one default handler (DomainLayer builds it this way).
        private static ServiceEventHandler DefaultHandler() =>
            (ServiceEventHandler)typeof(ServiceEventHandler)
                .GetMethod("GetDefaultEventHandler", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, null);

        [Fact]
        public void PublishedEventReachesItsSubscriberUntilTheTokenIsDisposed()
        {
            var handler = DefaultHandler();
            var recorder = new Recorder();

            IEventSubscriptionToken token = handler.Subscribe<IdChangedEvent>(recorder.OnIdChanged);
            ((IEventPublisher)handler).Publish(new IdChangedEvent(new IdChangedEventArgs(1, 2, "Variable")));
            token.Dispose();
            ((IEventPublisher)handler).Publish(new IdChangedEvent(new IdChangedEventArgs(2, 3, "Variable")));

            Assert.Equal(new[] { 2 }, recorder.NewIds);
        }
    }
}
