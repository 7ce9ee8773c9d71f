namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.DataLogging;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents Logging FeedbackMessage Model
	/// </summary>
	public class LoggingFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LoggingFeedbackMessage"/> class.
		/// </summary>
		/// <param name="service">service parameter</param>
		/// <param name="feedbackItem">FeedBackItem Instance parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		public LoggingFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, service, localizationFactory)
		{
			// Using LoggingGroupFeedBack to update path
			if (FeedbackItem is LoggingGroupFeedbackItem loggingFeedback)
			{
				// Update Properties
				Property = loggingFeedback.PropertyName;

				// DataLoggingService is used without a null check, unlike several other services
				// here.
				ILoggingGroup group = TargetService.DataLoggingService.FindLoggingGroupByID(loggingFeedback.LoggingGroupID);
				// When no group matches, the path falls back to the name of AllDataLogging.
				string displayPath = group != null ? group.Name : TargetService.DataLoggingService.AllDataLogging.Name;

				// if any other error happened in metadata update path as empty
				if (!string.IsNullOrEmpty(displayPath))
				{
					Path = displayPath;
				}
			}
		}
	}
}
