namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents LoggingRecord FeedbackMessage Model 
	/// </summary>
	public class LoggingRecordFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LoggingRecordFeedbackMessage"/> class.
		/// </summary>
		/// <param name="service">The target service passed from caller object</param>
		/// <param name="feedbackItem">FeedBackItem Instance parameter</param>
		/// <param name="source">source string parameter</param>
		/// <param name="localizationFactory">The Localization Factory</param>
		public LoggingRecordFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, service, localizationFactory)
		{
			// Using LoggingRecordFeedBack to update path
			if (FeedbackItem is LoggingRecordFeedbackItem loggingRecordFeedback)
			{
				// Update Properties
				Property = loggingRecordFeedback.PropertyName;

				// A missing group leaves Path unset. There is no fallback here, unlike the logging
				// group message.
				string displayPath = TargetService.DataLoggingService.FindLoggingGroupByID(loggingRecordFeedback.LoggingGroupID)?.Name;

				// if any other error happened in metadata update path as empty
				if (!string.IsNullOrEmpty(displayPath))
				{
					Path = displayPath;
				}
			}
		}
	}
}
