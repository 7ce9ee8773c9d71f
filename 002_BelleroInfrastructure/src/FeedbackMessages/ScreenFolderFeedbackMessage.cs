/*
 * Sets Property and Path from a screen folder item, with Path taken from the folder name. For any
 * other item type Property is not assigned here and Path becomes null.
 */
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public class ScreenFolderFeedbackMessage : FeedbackMessage
    {
        public ScreenFolderFeedbackMessage(ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory) : base(item, source, service, localizationFactory)
        {
            if (FeedbackItem is ScreenFolderFeedbackItem)
                Property = (FeedbackItem as ScreenFolderFeedbackItem)?.PropertyName;
            Path = (item as ScreenFolderFeedbackItem)?.FolderName;
        }
    }
}
