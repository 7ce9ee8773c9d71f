/*
 * Maps a feedback item's category string to the Prism event that opens the matching view,
 * resolving the event aggregator from the service locator on each call. Several categories share
 * one event: Screen and Block Script use the screen view event; Target, Driver and Equipment use
 * the target view event; LoggingRecord and LoggingGroup use the logging record event. Callers get
 * null for a null, empty or unknown category and must check the result before publishing. A second
 * method returns the property inspector event, whose payload is a plain string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Infrastructure.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.ServiceLocation;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>
    ///     A factory for creating FeedbackZoneNavigateToEvent in case when provied an error invokes the favored User Control
    /// </summary>
    public static class FeedbackZoneNavigateToEventFactory
    {
        /// <summary>
        ///     Dictionary to Navigate to a Particular User Control when a error is invoked
        /// </summary>
        private static readonly Dictionary<string, Func<IEventAggregator, PubSubEvent<FeedbackNavigationEventArgs>>>
            NavigateDictionary =
                new Dictionary<string, Func<IEventAggregator, PubSubEvent<FeedbackNavigationEventArgs>>>
                {
                    { "Screen", eventAggregator => eventAggregator.GetEvent<NavigateToScreenViewEvent>() },
                    {
                        "Block Script",
                        eventAggregator => eventAggregator.GetEvent<NavigateToScreenViewEvent>()
                    },
                    {
                        "Target",
                        eventAggregator => eventAggregator.GetEvent<NavigateToTargetViewEvent>()
                    },
                    {
                        "Driver",
                        eventAggregator => eventAggregator.GetEvent<NavigateToTargetViewEvent>()
                    },
                    {
                        "Equipment",
                        eventAggregator => eventAggregator.GetEvent<NavigateToTargetViewEvent>()
                    },
                    {
                        "Variable",
                        eventAggregator => eventAggregator.GetEvent<NavigateToVariableViewEvent>()
                    }, {
                        "Alarm",
                        eventAggregator => eventAggregator.GetEvent<NavigateToAlarmViewEvent>()
                    },
                    {
                        "Language",
                        eventAggregator => eventAggregator.GetEvent<NavigateToLanguageViewEvent>()
                    },
                    {
                        "Converter",
                        eventAggregator => eventAggregator.GetEvent<NavigateToConverterViewEvent>()
                    }, {
                        "LoggingRecord",
                        eventAggregator => eventAggregator.GetEvent<NavigateToLoggingRecordViewEvent>()
                    },
                    {
                        "LoggingGroup",
                        eventAggregator => eventAggregator.GetEvent<NavigateToLoggingRecordViewEvent>()
                    },
                    {
                        "OperationLog",
                        eventAggregator => eventAggregator.GetEvent<NavigateToOperationLogViewEvent>()
                    },
                    { "Recipe", eventAggregator => eventAggregator.GetEvent<NavigateToRecipeViewEvent>() },
                    {
                        "RecipeControl",
                        eventAggregator => eventAggregator.GetEvent<NavigateToRecipeControlViewEvent>()
                    },
                    {
                        "UserManagement",
                        eventAggregator => eventAggregator.GetEvent<NavigateToUserManagementViewEvent>()
                    },
                };

        /// <summary>
        ///     Gets the navigate event in relation with the error if exists
        /// </summary>
        /// <param name="category">The name of screen with error</param>
        /// <returns>A navigation event if category exists in navigate dictionary, otherwise null</returns>
        public static PubSubEvent<FeedbackNavigationEventArgs> GetNavigateToErrorEvent(string category)
        {
            // Returns before the aggregator is resolved, so an empty category never reaches the
            // service locator.
            if (string.IsNullOrEmpty(category))
            {
                return null;
            }

            // The aggregator is resolved per call rather than cached, so ServiceLocator.Current
            // must already be set whenever a non-empty category is passed.
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            // Keys match exactly and case-sensitively with the default string comparer, so
            // "screen" or "Screen " return null.
            if (NavigateDictionary.Keys.Contains(category))
            {
                // Each entry is a factory that receives the aggregator, so the event instance
                // comes from that aggregator's GetEvent instead of being stored in the static
                // table.
                return NavigateDictionary[category].Invoke(eventAggregator);
            }

            return null;
        }

        /// <summary>
        ///     Gets the navigate to the property inspector tab event.
        /// </summary>
        /// <returns>The PubSubEvent for property inspector navigation</returns>
        public static PubSubEvent<string> GetNavigateToPropertyInspectorTab()
        {
            // Unlike the category lookup, there is no key check here; the event comes straight
            // from the resolved aggregator.
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            return eventAggregator.GetEvent<NavigateToPropertyInspectorEvent>();
        }
    }
}
