/*
 * Moves the user from a feedback message to the editor that owns the reported item, then to the
 * inspector tab of the affected property.
 */
using Bellero.Infrastructure.Events;
using Bellero.Modules.FeedbackZone.Behaviors;
using Bellero.Modules.FeedbackZone.ViewModels;

using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.ServiceLocation;

namespace Bellero.Modules.FeedbackZone.Helper
{
    #region ValidationUIHelper

    public static class ValidationUIHelper
    {
        #region Methods

        public static void JumpToError( FeedbackMessage message )
        {
            // The whole feedback item goes into the event args, and the message source selects
            // which view event receives them.
            var eArgs = new FeedbackNavigationEventArgs( message.FeedbackItem );
            var navigateToDetailViewEvent = FeedbackZoneNavigateToEventFactory.GetNavigateToErrorEvent( message.Source );
            // An unknown source gives a null event, so nothing is published.
            navigateToDetailViewEvent?.Publish( eArgs );

            var propertyInspectorTabEvent = FeedbackZoneNavigateToEventFactory.GetNavigateToPropertyInspectorTab();

            // The tab event is skipped only for a null property name; an empty name is still
            // published.
            if ( propertyInspectorTabEvent != null && message.FeedbackItem.PropertyName != null )
            {
                propertyInspectorTabEvent.Publish( message.FeedbackItem.PropertyName );
            }
        }

        #endregion
    }

    #endregion
}
