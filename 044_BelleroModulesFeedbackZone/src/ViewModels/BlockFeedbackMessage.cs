/*
 * Builds a feedback row for a block validation error, using the element name on the item's screen
 * followed by the validation ID as the path. Items that are not BlockFeedbackItem are rejected
 * with an ArgumentException.
 */
using System;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class BlockFeedbackMessage : FeedbackMessage
    {
        public BlockFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, targetService, localizationFactory)
        {
            var feedBackItem = FeedbackItem as BlockFeedbackItem;
            if (feedBackItem != null)
            {
                Property = string.Empty;
                // The panel type is turned into an element type, and that element type together
                // with the screen ID is used to look up the element's display name.
                var elementType = CommonHelper.Parse(feedBackItem.PanelType);

                // For example, element name "Main" and ValidationID 7 give the path "Main 7". With
                // no screen service, the path becomes " 7".
                var pathBuilder = new StringBuilder(TargetService?.ScreenService?.GetElementName(feedBackItem.ScreenId, elementType) ?? string.Empty);
                pathBuilder.Append(" ");
                pathBuilder.Append(feedBackItem.ValidationID);
                Path = pathBuilder.ToString();
            }
            else
            {
                // The base constructor has already run by this point, so the item has been checked
                // for null and stored before this exception is thrown.
                throw new ArgumentException();
            }
        }
    }
}
