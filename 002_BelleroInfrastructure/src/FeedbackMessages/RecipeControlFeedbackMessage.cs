namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// recipe control feedback message. Used This class to update control 
	/// error message.
	/// </summary>
	/// <seealso cref="Bellero.Infrastructure.FeedbackMessages.FeedbackMessage" />
	public class RecipeControlFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RecipeControlFeedbackMessage" /> class.
		/// </summary>
		/// <param name="targetService">service parameter</param>
		/// <param name="feedbackItem">The feedback item.</param>
		/// <param name="source">The source.</param>
		/// <param name="localizationFactory">The localization factory.</param>
		public RecipeControlFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, targetService, localizationFactory)
		{
			if (FeedbackItem is RecipeControlFeedbackItem recipeControlFeedback)
			{
				// Update property
				Property = recipeControlFeedback.PropertyName;
				// Only the single RecipeControl of the service is named, whatever the item refers
				// to.
				var control = TargetService.RecipeService?.RecipeControl;

				if (control != null)
				{
					Path = control.Name;
				}
				else
				{
					// Path is set to empty rather than left null when there is no control.
					Path = string.Empty;
				}
			}
		}
	}
}
