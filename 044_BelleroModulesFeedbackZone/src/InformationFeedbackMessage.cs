/*
 * Builds a feedback row for an informational item, which has no property to point at, so Property
 * is set to an empty string.
 */
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.FeedbackZone.ViewModels;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone
{
    public class InformationFeedbackMessage : FeedbackMessage
    {
        public InformationFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, service, localizationFactory)
        {
            // An empty string rather than null, so a bound Property cell shows nothing.
            Property = string.Empty;
        }
    }
}
