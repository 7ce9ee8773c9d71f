/*
 * Publishes navigation events for a feedback message: first one chosen by the message source,
 * which receives the feedback item, then, if the item names a property, one that receives that
 * property name.
 */
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.FeedbackMessages;

namespace Bellero.Infrastructure.Helpers
{
    public static class ValidationUIHelper
    {
        /// <summary>
        /// Navigates to the item of the given feedback message and to its property, if any.
        /// </summary>
        public static void JumpToError(FeedbackMessage message)
        {
            var navigationArgs = new FeedbackNavigationEventArgs(message.FeedbackItem);
            // The factory may return null for a source, and that step is then skipped.
            var navigateToErrorEvent = FeedbackZoneNavigateToEventFactory.GetNavigateToErrorEvent(message.Source);
            if (navigateToErrorEvent != null)
                navigateToErrorEvent.Publish(navigationArgs);

            var navigateToTabEvent = FeedbackZoneNavigateToEventFactory.GetNavigateToPropertyInspectorTab();
            if (navigateToTabEvent != null && message.FeedbackItem.PropertyName != null)
                navigateToTabEvent.Publish(message.FeedbackItem.PropertyName);
        }
    }
}
