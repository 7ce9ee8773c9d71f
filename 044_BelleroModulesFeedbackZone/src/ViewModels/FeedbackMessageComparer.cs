/*
 * Judges two feedback messages equal when their wrapped items are equal, which fits the
 * EqualityComparer parameter of ObservableHashSet. Both arguments must be non-null.
 */
using System;
using System.Collections.Generic;
using Bellero.Modules.FeedbackZone.ViewModels;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class FeedbackMessageComparer : EqualityComparer<FeedbackMessage>
    {
        public override bool Equals(FeedbackMessage x, FeedbackMessage y)
        {
            return x.FeedbackItem.Equals(y.FeedbackItem);
        }

        public override int GetHashCode(FeedbackMessage obj)
        {
            return obj.FeedbackItem.GetHashCode();
        }
    }
}
