/*
 * Builds a feedback message for a language text item. Property comes from the item, and Path joins
 * the region name and that region's text with a dot. Lookups go through the target service's
 * language service, and any missing piece adds nothing to the path. Other item types are rejected
 * after the base constructor has run.
 */
namespace Bellero.Infrastructure.FeedbackMessages
{
	using System.Linq;
	using System.Text;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents LanguageText FeedbackMessage Model
	/// </summary>
	public class LanguageTextFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LanguageTextFeedbackMessage"/> class.
		/// </summary>
		/// <param name="targetService">target service parameter</param>
		/// <param name="feedbackItem">FeedBackItem Instance parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		public LanguageTextFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, targetService, localizationFactory)
		{
			if (feedbackItem is LanguageTextFeedbackItem languageTextFeedbackItem)
			{
				this.Property = languageTextFeedbackItem.PropertyName;

				StringBuilder path = new StringBuilder();

				// Each null-conditional step gives null, not an exception, when the service, its
				// list or a match is missing.
				var region = targetService?.LanguageService?.GetLanguageRegions()
					?.FirstOrDefault(language => language.ID == languageTextFeedbackItem.RegionID);
				var languageText = targetService?.LanguageService?.GetLanguageTexts()
					?.FirstOrDefault(lt => lt.Id == languageTextFeedbackItem.TextID);
				// Matching on both TextID and RegionID picks this region's text, so a region named
				// en with text Start gives the path en.Start.
				var definedNetText = languageText?.Texts.FirstOrDefault(td => td.TextId == languageTextFeedbackItem.TextID && td.RegionId == languageTextFeedbackItem.RegionID);

				path.Append(region?.Name);
				// The dot is always appended, so when neither part is found, Path is just a dot.
				path.Append(".");
				path.Append(definedNetText?.Text);
				this.Path = path.ToString();
			}
			else
			{
				throw new System.ArgumentException();
			}
		}
	}
}
