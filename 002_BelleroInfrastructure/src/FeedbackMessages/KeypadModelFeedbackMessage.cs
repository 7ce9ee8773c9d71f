namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents KeypadModel FeedbackMessage Model
	/// </summary>
	public class KeypadModelFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="KeypadModelFeedbackMessage"/> class.
		/// </summary>
		/// <param name="feedbackItem">FeedBackItem instance parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="service">Parse service name</param>
		/// <param name="_localizationFactory">factory parameter</param>
		public KeypadModelFeedbackMessage(IFeedbackItem feedbackItem, string source, ITargetService service, ILocalizationFactory _localizationFactory)
			: base(feedbackItem, source, service, _localizationFactory)
		{
			// The path is simply the source name, with no lookup.
			this.Path = source;
		}
	}
}
