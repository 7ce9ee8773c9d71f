/*
 * Declares Prism navigation events and the payload classes they carry. Most navigation events
 * carry a FeedbackNavigationEventArgs that wraps one feedback item.
 * NavigateToPropertyInspectorEvent carries a plain string, and FeedbackItemSelectedEvent carries
 * item ids and a property name. Each class is a distinct aggregator event, so a subscriber
 * receives only the event it subscribed to.
 */
using Bellero.DomainLayer.Interface.Models.Validations;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class NavigateToAlarmViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class FeedbackItemSelectedEvent : PubSubEvent<FeedbackItemSelectedEventArgs>
    {
    }
    public class NavigateToConverterViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToLanguageViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToLoggingRecordViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToOperationLogViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToRecipeControlViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToRecipeViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToScreenViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }
    public class NavigateToTargetViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }
    public class NavigateToTOAViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }
    public class NavigateToUserManagementViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {
    }

    public class NavigateToPropertyInspectorEvent : PubSubEvent<string>
    {
    }

    public class NavigateToVariableViewEvent : PubSubEvent<FeedbackNavigationEventArgs>
    {

    }
    public class FeedbackItemSelectedEventArgs
    {
        private int _itemID;
        private int _itemParentId;
        /// <summary>
        /// Static, so all instances share one value, which holds the name passed to the most recent
        /// constructor call.
        /// </summary>
        private static string _feedbackPropertyName;
        public int ItemID { get { return _itemID; } }
        public int ItemParentID { get { return _itemParentId; } }
        /// <summary>
        /// Initialized from the shared static before the constructor body runs; the constructor
        /// then overwrites it with its own argument.
        /// </summary>
        public string FeedbackPropertyName = _feedbackPropertyName;

        /// <summary>
        /// When the caller gives no parent id, itemParentID defaults to -1.
        /// </summary>
        public FeedbackItemSelectedEventArgs(int id, string feedbackPropertyName ,int  itemParentID = -1)
        {
            _itemID = id;
            _itemParentId = itemParentID;
            _feedbackPropertyName = feedbackPropertyName;
            FeedbackPropertyName = feedbackPropertyName;
        }
    }
    /// <summary>
    /// This is for navigating to settings tool from Feedback Zone
    /// </summary>
    public class FeedbackNavigationEventArgs
    {
        /// <summary>
        /// Assigned only in the constructor and never replaced. It may be null, since nothing
        /// checks it.
        /// </summary>
        private IFeedbackItem feedbackItem;

        /// <summary>
        /// This is for navigating to settings tool from Feedback Zone
        /// </summary>
        public FeedbackNavigationEventArgs(IFeedbackItem _feedbackItem)
        {
            feedbackItem = _feedbackItem;
        }

        /// <summary>
        /// This is for navigating to settings tool from Feedback Zone
        /// </summary>
        public IFeedbackItem FeedbackItem
        {
            get { return feedbackItem; }
        }
    }
}
