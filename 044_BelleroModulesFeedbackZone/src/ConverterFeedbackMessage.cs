/*
 * Builds a feedback row for a converter error, showing the item's property name and, as the path,
 * the name of the converter whose ID the item carries. If no converter name can be found, the path
 * is left unset.
 */
using System;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.FeedbackZone.ViewModels;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone
{
    public class ConverterFeedbackMessage : FeedbackMessage
    {
        public ConverterFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, service, localizationFactory)
        {
            // The item must be a ConverterFeedbackItem, because its PropertyName and ConverterID
            // are read without a null check.
            var feedBackItem = FeedbackItem as ConverterFeedbackItem;
            Property = feedBackItem.PropertyName;

            var pathBuilder = new StringBuilder();
            // A missing converter service or an unmatched ID both yield null, which becomes an
            // empty string on the next line.
            var converter = TargetService.ConverterService?.QueryProvider.FindById(feedBackItem.ConverterID);
            pathBuilder.Append(converter?.Name ?? string.Empty);

            // An empty name ends the constructor early, so Path keeps its default null rather than
            // becoming an empty string.
            if (String.Equals(pathBuilder.ToString(), string.Empty, StringComparison.Ordinal))
            {
                return;
            }

            Path = pathBuilder.ToString();
        }
    }
}
