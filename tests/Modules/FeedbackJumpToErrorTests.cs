/*
 * Swaps in a service locator that hands out one event aggregator. The test subscribes recorders to
 * the alarm-view, screen-view and property-inspector events, then calls
 * ValidationUIHelper.JumpToError on a message that wraps an alarm feedback item. The alarm-view
 * handler records the item, and the screen-view handler records null, so a screen navigation would
 * show up as an extra entry in the list.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.Infrastructure.Events;
    using Bellero.Modules.FeedbackZone.Helper;
    using Bellero.Modules.FeedbackZone.ViewModels;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.ServiceLocation;
    using Xunit;

    /// <summary>
    /// A double click on a feedback message jumps to its error: the navigation event of the message's source carries
    /// the validation item, and the property inspector is asked to show the item's property.
    /// </summary>
    public class FeedbackJumpToErrorTests
    {
        [Fact]
        public void JumpToErrorNavigatesToTheSourceViewAndThePropertyOfTheItem()
        {
            var events = new EventAggregator();
            ServiceLocator.SetLocatorProvider(() => new Locator(events));
            var navigated = new List<IFeedbackItem>();
            var properties = new List<string>();
            // With PublisherThread the handlers run synchronously inside JumpToError, so the lists
            // are complete when the asserts run. Passing true keeps the lambdas referenced, so
            // they are not collected.
            events.GetEvent<NavigateToAlarmViewEvent>().Subscribe(e => navigated.Add(e.FeedbackItem), ThreadOption.PublisherThread, true);
            events.GetEvent<NavigateToScreenViewEvent>().Subscribe(e => navigated.Add(null), ThreadOption.PublisherThread, true);
            events.GetEvent<NavigateToPropertyInspectorEvent>().Subscribe(properties.Add, ThreadOption.PublisherThread, true);
            // The last argument, "Trigger", is the property the inspector event is expected to
            // carry.
            var item = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, 1), 3, 1, "BoolAlarm", "Trigger");

            ValidationUIHelper.JumpToError(new FeedbackMessage(item, "Alarm", null, null));

            Assert.Equal(new IFeedbackItem[] { item }, navigated);
            Assert.Equal(new[] { "Trigger" }, properties);
        }

        private sealed class Locator : IServiceLocator
        {
            private readonly IEventAggregator events;

            public Locator(IEventAggregator events) => this.events = events;

            public object GetService(Type serviceType) => GetInstance(serviceType);

            /// <summary>
            /// Only IEventAggregator resolves. Every other type, with or without a key, yields
            /// null.
            /// </summary>
            public object GetInstance(Type serviceType) => serviceType == typeof(IEventAggregator) ? events : null;

            public object GetInstance(Type serviceType, string key) => GetInstance(serviceType);

            public TService GetInstance<TService>() => (TService)GetInstance(typeof(TService));

            public TService GetInstance<TService>(string key) => GetInstance<TService>();
        }
    }
}
