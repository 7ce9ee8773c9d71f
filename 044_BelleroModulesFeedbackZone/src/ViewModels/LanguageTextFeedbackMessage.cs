/*
 * Builds a feedback row for an error in a translated text, with a path of the form "region.text":
 * the region's name and that region's translation of the text. Items that are not
 * LanguageTextFeedbackItem are rejected with an ArgumentException.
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
    public class LanguageTextFeedbackMessage : FeedbackMessage
    {
        public LanguageTextFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, targetService, localizationFactory)
        {
            if (feedbackItem is LanguageTextFeedbackItem languageTextFeedbackItem)
            {
                Property = languageTextFeedbackItem.PropertyName;
                var pathBuilder = new StringBuilder();

                // The region is found by RegionID, and the text entry by TextID.
                var languageRegion = targetService?.LanguageService?.GetLanguageRegions()?.FirstOrDefault(language => language.ID == languageTextFeedbackItem.RegionID);
                var languageText = targetService?.LanguageService?.GetLanguageTexts()?.FirstOrDefault(lt => lt.Id == languageTextFeedbackItem.TextID);
                // Takes the translation whose text ID and region ID both match, so the path shows
                // the text in the region that failed. An entry found without a Texts collection
                // would throw here.
                var textValue = languageText?.Texts.FirstOrDefault(td => td.TextId == languageTextFeedbackItem.TextID && td.RegionId == languageTextFeedbackItem.RegionID);

                pathBuilder.Append(languageRegion?.Name);
                pathBuilder.Append(".");
                // For example, region "German" with text "Start" gives "German.Start". If neither
                // is found, the path is just ".".
                pathBuilder.Append(textValue?.Text);

                Path = pathBuilder.ToString();
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
