/*
 * Maps the source category of a feedback message to the Prism pub/sub event that opens the
 * matching editor view, and supplies the event that selects a property inspector tab. Both methods
 * resolve the IEventAggregator from the service locator on each call, so the container must be
 * configured before either is used. The category lookup is a static table of factory delegates in
 * which several categories share one event. An empty or unlisted category yields null, which
 * callers must handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bellero.Infrastructure.Events;
using Bellero.Modules.FeedbackZone.Helper;
using Bellero.Utilities;

using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.ServiceLocation;

namespace Bellero.Modules.FeedbackZone.Behaviors
{
    #region FeedbackZoneNavigateToEventFactory

    public static class FeedbackZoneNavigateToEventFactory
    {
        #region Methods

        /// <summary>
        /// Returns the navigation event for a category, or null when the category is null, empty or
        /// not in the table.
        /// </summary>
        public static PubSubEvent<FeedbackNavigationEventArgs> GetNavigateToErrorEvent( string category )
        {
            // This check runs before the service locator is touched, so a null or empty category
            // needs no container.
            if ( string.IsNullOrEmpty( category ) )
            {
                return null;
            }

            // The aggregator is resolved even for categories that turn out to be unknown.
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            // Matching is exact and case-sensitive, so "screen" or "Block script" return null.
            if ( NavigateDictionary.Keys.Contains( category ) )
            {
                // The delegate receives the aggregator and asks it for the event type, so repeated
                // calls for one category go through the same aggregator lookup.
                return NavigateDictionary[ category ].Invoke( eventAggregator );
            }

            return null;
        }
        /// <summary>
        /// Gives a string-payload event whose message is the name of the property to show; it has
        /// no category and no null branch.
        /// </summary>
        public static PubSubEvent<string> GetNavigateToPropertyInspectorTab()
        {
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            return eventAggregator.GetEvent<NavigateToPropertyInspectorEvent>();
        }

        #endregion
        #region Fields

        /// <summary>
        /// Keys must match the source strings exactly, spaces included. Several keys share an
        /// event: "Screen" and "Block Script" open the screen view, "Target", "Driver" and
        /// "Equipment" open the target view, and "LoggingRecord" and "LoggingGroup" open the
        /// logging record view. A new category needs an entry whose event carries
        /// FeedbackNavigationEventArgs.
        /// </summary>
        private static readonly Dictionary<string, Func<IEventAggregator, PubSubEvent<FeedbackNavigationEventArgs>>> NavigateDictionary = new Dictionary<string, Func<IEventAggregator, PubSubEvent<FeedbackNavigationEventArgs>>>
        {
            { "Screen"          ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToScreenViewEvent>() },
            { "Block Script"    ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToScreenViewEvent>() },
            { "Target"          ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToTargetViewEvent>() },
            { "Driver"          ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToTargetViewEvent>() },
            { "Equipment"       ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToTargetViewEvent>() },
            { "Variable"        ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToVariableViewEvent>() },
            { "Alarm"           ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToAlarmViewEvent>() },
            { "Language"        ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToLanguageViewEvent>() },
            { "Converter"       ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToConverterViewEvent>() },
            { "LoggingRecord"   ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToLoggingRecordViewEvent>() },
            { "LoggingGroup"    ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToLoggingRecordViewEvent>() },
            { "OperationLog"    ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToOperationLogViewEvent>() },
            { "Recipe"          ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToRecipeViewEvent>() },
            { "RecipeControl"   ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToRecipeControlViewEvent>() },
            { "UserManagement"  ,   eventAggregator     =>                      eventAggregator.GetEvent<NavigateToUserManagementViewEvent>() }
        };

        #endregion
    }

    #endregion
}
