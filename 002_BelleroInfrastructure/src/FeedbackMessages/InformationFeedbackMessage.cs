namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// Information Feedback Message
	/// </summary>
	/// <seealso cref="Bellero.Infrastructure.FeedbackMessages.FeedbackMessage" />
	public class InformationFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InformationFeedbackMessage" /> class.
		/// </summary>
		/// <param name="service">service parameter</param>
		/// <param name="feedbackItem">informationfeedback item</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		public InformationFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, service, localizationFactory)
		{
			// Initialize property field
			Property = string.Empty;
		}
	}
}
