namespace Bellero.Infrastructure.FeedbackMessages
{
	using System.Linq;
	using System.Text;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents Language FeedbackMessage Model
	/// </summary>
	public class LanguageFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LanguageFeedbackMessage"/> class.
		/// </summary>
		/// <param name="targetService">target service parameter</param>
		/// <param name="feedbackItem">feedback item parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		public LanguageFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, targetService, localizationFactory)
		{
			// The pattern variable shadows the base field name. It tests the argument, which is
			// the same object the base stored.
			if (feedbackItem is LanguageFeedbackItem feedBackItem)
			{
				this.Property = feedBackItem.PropertyName;
				StringBuilder path = new StringBuilder();

				// Regions are matched on the item ID. A missing service or region appends null,
				// which StringBuilder ignores, so Path becomes empty instead of null.
				var region = targetService?.LanguageService?.GetLanguageRegions()
								?.FirstOrDefault(language => language.ID == feedBackItem.ID);

				path.Append(region?.Name);

				this.Path = path.ToString();
			}
			else
			{
				// Any other item type is rejected after the base constructor has already run.
				throw new System.ArgumentException();
			}
		}
	}
}
