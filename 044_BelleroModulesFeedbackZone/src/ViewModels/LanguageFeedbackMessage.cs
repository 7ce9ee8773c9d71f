/*
 * Builds a feedback row for a language-region error, showing the item's property name and, as the
 * path, the name of the language region whose ID matches the item's ID. Items that are not
 * LanguageFeedbackItem are rejected with an ArgumentException.
 */
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Modules.FeedbackZone.ViewModels;
using System;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class LanguageFeedbackMessage : FeedbackMessage
    {
        public LanguageFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, targetService, localizationFactory)
        {
            if (feedbackItem is LanguageFeedbackItem feedBackItem)
            {
                Property = feedBackItem.PropertyName;
                var pathBuilder = new StringBuilder();

                // Takes the first region whose ID equals the item's ID. A missing service, a
                // missing list or no match all give null here.
                var languageRegion = targetService?.LanguageService?.GetLanguageRegions()?.FirstOrDefault(language => language.ID == feedBackItem.ID);
                // Appending null adds nothing, so when no region is found Path becomes an empty
                // string rather than null.
                pathBuilder.Append(languageRegion?.Name);

                Path = pathBuilder.ToString();
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
