/*
 * Builds error-state-changed events from one set of feedback items. CreateNew puts the set in the
 * second argument of the event args and CreateOld puts it in the first, with an empty list in the
 * other slot.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Validations;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.Events
{
    class ModelErrorStateChangedEvent
        : EventSubscriber<ErrorStateChangedEventArgs>
    {
        public ModelErrorStateChangedEvent(ErrorStateChangedEventArgs e)
            : base(e)
        {
        }

        public static ModelErrorStateChangedEvent CreateNew(IEnumerable<IFeedbackItem> items)
        {
            ValidateItem(items);

            // ToArray takes a snapshot of the sequence now, so later changes to the source do not
            // reach the event.
            return new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(
                 new List<IFeedbackItem>(),
                 items.ToArray()));
        }

        public static ModelErrorStateChangedEvent CreateOld(IEnumerable<IFeedbackItem> items)
        {
            ValidateItem(items);

            return new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(
                items.ToArray(),
                new List<IFeedbackItem>()));
        }

        private static void ValidateItem(IEnumerable<IFeedbackItem> items)
        {
            // A null set throws before any event is built; an empty set is accepted.
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }
        }
    }
}
