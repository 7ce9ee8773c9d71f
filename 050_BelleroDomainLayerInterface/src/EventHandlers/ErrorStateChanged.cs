/*
 * ErrorStateChangedEvent wraps an ErrorStateChangedEventArgs holding the feedback items from
 * before and after a change.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ErrorStateChangedEvent : EventSubscriber<ErrorStateChangedEventArgs>
    {
        public ErrorStateChangedEvent(ErrorStateChangedEventArgs e) : base(e)
        {
        }
    }

    public class ErrorStateChangedEventArgs : EventArgs
    {
        public ErrorStateChangedEventArgs(IEnumerable<IFeedbackItem> oldItems, IEnumerable<IFeedbackItem> newItems)
        {
            // Both sequences are stored as passed, so a lazily built sequence is only evaluated
            // when a handler enumerates it.
            this.OldFeedbackItems = oldItems;
            this.NewFeedbackItems = newItems;
        }

        public IEnumerable<IFeedbackItem> OldFeedbackItems { get; }

        public IEnumerable<IFeedbackItem> NewFeedbackItems { get; }
    }
}
