namespace Bellero.Infrastructure.FeedbackMessages
{
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This Class represents Converter FeedbackMessage Model
	/// </summary>
	public class ConverterFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConverterFeedbackMessage"/> class.
		/// </summary>
		/// <param name="service">service parameter</param>
		/// <param name="feedbackItem">feedback item</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		public ConverterFeedbackMessage(ITargetService service, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, service, localizationFactory)
		{
			// Using ConverterFeedBack to update path
			if (FeedbackItem is ConverterFeedbackItem converterFeedback)
			{
				// Update Properties
				Property = converterFeedback.PropertyName;

				// ConverterService may be null, but QueryProvider is dereferenced without a check
				// once the service exists.
				var group = TargetService.ConverterService?.QueryProvider.FindById(converterFeedback.ConverterID);

				string displayPath = group?.Name;

				// if any other error happened in metadata update path as empty
				if (!string.IsNullOrEmpty(displayPath))
				{
					// Path stays null when the converter is not found or has no name.
					Path = displayPath;
				}
			}
		}
	}
}
