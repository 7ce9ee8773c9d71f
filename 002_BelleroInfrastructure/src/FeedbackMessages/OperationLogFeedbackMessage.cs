namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This class represents Operation log feedback message class
	/// </summary>
	public class OperationLogFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OperationLogFeedbackMessage"/> class.
		/// </summary>
		/// <param name="feedbackItem">FeedBackItem Instance parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="service">Parse service name</param>
		/// <param name="_localizationFactory">factory parameter</param>
		public OperationLogFeedbackMessage(IFeedbackItem feedbackItem, string source, ITargetService service, ILocalizationFactory _localizationFactory)
			: base(feedbackItem, source, service, _localizationFactory)
		{
			// Path is the source name, and Property is read directly from the base item interface.
			this.Path = source;
			this.Property = feedbackItem.PropertyName;
		}
	}
}
