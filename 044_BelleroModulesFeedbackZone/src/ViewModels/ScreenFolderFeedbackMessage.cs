/*
 * Copies the property and folder name of a screen-folder validation item into Property and Path.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region ScreenFolderFeedbackMessage

    public class ScreenFolderFeedbackMessage : FeedbackMessage
    {
        public ScreenFolderFeedbackMessage( ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory ) :
            base( item, source, service, localizationFactory )
        {
            // For any other item type, both the null-conditional reads give null, so Property and
            // Path end up null.
            Property = ( FeedbackItem as ScreenFolderFeedbackItem )?.PropertyName;
            Path = ( item as ScreenFolderFeedbackItem )?.FolderName;
        }
    }

    #endregion
}
