namespace Bellero.Infrastructure.FeedbackMessages
{
	using System;
	using System.Text;
	using Bellero.DomainLayer.Interface;
	using Bellero.DomainLayer.Interface.Helpers;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.SharedInterfaces.Interfaces;

	/// <summary>
	/// This class represents Block FeedbackMessage Model
	/// </summary>
	public class BlockFeedbackMessage : FeedbackMessage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BlockFeedbackMessage"/> class.
		/// </summary>
		/// <param name="targetService">target service parameter</param>
		/// <param name="feedbackItem">feedback item parameter</param>
		/// <param name="source">source parameter</param>
		/// <param name="localizationFactory">localization Factory</param>
		/// <exception cref="ArgumentException">cannot change argument type while using base class</exception>
		public BlockFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
			: base(feedbackItem, source, targetService, localizationFactory)
		{
			// Any item that is not a BlockFeedbackItem falls through to the ArgumentException
			// below, after the base constructor has already run.
			if (FeedbackItem is BlockFeedbackItem blockFeedback)
			{
				// Initialize property as empty
				Property = string.Empty;

				// Establish element name
				ScreenDesignItemType panelType = CommonHelper.Parse(blockFeedback.PanelType);
				// A missing screen service or element name gives an empty prefix, so Path still
				// ends with the ValidationID.
				StringBuilder objectPanelElement = new StringBuilder(TargetService?.ScreenService?.GetElementName(blockFeedback.ScreenId, panelType) ?? string.Empty);
				// With an element "Panel" and ValidationID 7 the path reads "Panel 7". With no
				// element it reads " 7", keeping the leading space.
				objectPanelElement.Append(" ");
				objectPanelElement.Append(blockFeedback.ValidationID);

				// Update Path
				Path = objectPanelElement.ToString();
				return;
			}

			// Reached only for a wrong item type, because the matched branch returns early.
			throw new ArgumentException();
		}
	}
}
