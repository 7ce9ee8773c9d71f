/*
 * Builds a feedback row for a keypad-model item, with the path taken directly from the source
 * string. Property is not set and stays null.
 */
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.FeedbackZone.ViewModels;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class KeypadModelFeedbackMessage : FeedbackMessage
    {
        public KeypadModelFeedbackMessage(IFeedbackItem feedbackItem, string source, ITargetService service, ILocalizationFactory _localizationFactory) : base(feedbackItem, source, service, _localizationFactory)
        {
            Path = source;
        }
    }
}
