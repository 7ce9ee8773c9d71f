/*
 * Builds a feedback row for a logging-record error, using the record's numeric ID as the path. The
 * group is looked up first, and the record is then looked up inside that group.
 */
using System;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.FeedbackZone.ViewModels;
using Bellero.Infrastructure.Interfaces;
using System.Globalization;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class LoggingRecordFeedbackMessage : FeedbackMessage
    {
        public LoggingRecordFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, service, localizationFactory)
        {
            // The item must be a LoggingRecordFeedbackItem, because PropertyName is read straight
            // away without a null check.
            var loggingFeedbackItem = FeedbackItem as LoggingRecordFeedbackItem;

            Property = loggingFeedbackItem.PropertyName;

            var pathBuilder = new StringBuilder();

           // DataLoggingService must be present, because it is called without a null check.
           var loggingGroup = TargetService.DataLoggingService.FindLoggingGroupByID(loggingFeedbackItem.LoggingGroupID);

            // An unknown group or record ends the constructor early, leaving Path null.
            if (loggingGroup is null)
            {
                return;
            }

            // The record ID is looked up only inside the group named by the item, so a record ID
            // found under a different group does not count.
            var loggingRecord = loggingGroup.FindById(loggingFeedbackItem.LoggingRecordID);

            if (loggingRecord is null)
            {
                return;
            }

            // The path is the record's ID written with the invariant culture, for example ID 12
            // gives "12". Because a record was found, this string is never empty.
            pathBuilder.Append(loggingRecord?.Id.ToString(CultureInfo.InvariantCulture) ?? string.Empty);

            if (string.Equals(pathBuilder.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = pathBuilder.ToString();
        }
    }
}
