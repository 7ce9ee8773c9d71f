/*
 * Builds the location text for a screen validation message from the screen element name and the
 * model name.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.Unity;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region ScreenFeedbackMessage

    public sealed class ScreenFeedbackMessage : FeedbackMessage
    {
        public ScreenFeedbackMessage( ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory ) :
            base( item, source, service, localizationFactory )
        {
            Property = ( FeedbackItem as ScreenFeedbackItem ).PropertyName;

            if ( Item != null )
            {
                // The parsed panel type and the ScreenId select the element whose name is fetched.
                var panelType = CommonHelper.Parse( Item.PanelType );
                var screenName = TargetService.ScreenService?.GetElementName( Item.ScreenId, panelType ) ?? string.Empty;
                // A dot is added only when both parts exist. For example, "Main" with "Button1"
                // gives "Main.Button1", a missing screen name gives "Button1", and a missing model
                // gives "Main".
                screenName = string.IsNullOrEmpty( screenName ) ? string.Empty : screenName + ( string.IsNullOrEmpty( Item.ModelName ) ? string.Empty : "." );
                Path = screenName + Item.ModelName;
            }
        }

        /// <summary>
        /// The cast runs again on every access.
        /// </summary>
        private ScreenFeedbackItem Item => FeedbackItem as ScreenFeedbackItem;
    }

    #endregion
}
