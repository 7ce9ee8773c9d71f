/*
 * Builds a feedback row for a data-logging group error, showing the item's property name and, as
 * the path, the name of the logging group whose ID the item carries. If no group name can be
 * found, the path is left unset.
 */
using System;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.FeedbackZone.ViewModels;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class LoggingFeedbackMessage : FeedbackMessage
    {
        public LoggingFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, service, localizationFactory)
        {
            // The item must be a LoggingGroupFeedbackItem, because its members are read without a
            // null check.
            var loggingFeedbackItem = FeedbackItem as LoggingGroupFeedbackItem;
            Property = loggingFeedbackItem.PropertyName;

            var pathBuilder = new StringBuilder();

            // DataLoggingService is called without a null check, so it must be present. Only an
            // unknown group ID is handled, by the null check on the next line.
            var loggingGroup = TargetService.DataLoggingService.FindLoggingGroupByID(loggingFeedbackItem.LoggingGroupID);
            pathBuilder.Append(loggingGroup?.Name ?? string.Empty);

            // With no name found, the constructor stops here and Path stays null.
            if (string.Equals(pathBuilder.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = pathBuilder.ToString();
        }
    }
}
