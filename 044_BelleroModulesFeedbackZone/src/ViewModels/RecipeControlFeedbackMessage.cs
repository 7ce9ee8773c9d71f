/*
 * Builds display text for a recipe-control validation message, taking Property from the feedback
 * item and Path from the name of the current recipe control.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region RecipeControlFeedbackMessage

    public class RecipeControlFeedbackMessage : FeedbackMessage
    {
        public RecipeControlFeedbackMessage( ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory ) :
            base( feedbackItem, source, targetService, localizationFactory )
        {
            // Any other item type leaves Property and Path at whatever the base constructor set.
            var item = FeedbackItem as RecipeControlFeedbackItem;
            
            if ( item != null )
            {
                Property = item.PropertyName;
                // A missing recipe service or recipe control both lead to an empty Path.
                var recipeCntrl = TargetService.RecipeService?.RecipeControl;

                if ( recipeCntrl != null )
                {
                    Path = recipeCntrl.Name;
                }
                else
                {
                    Path = string.Empty;
                }
            }
        }
    }

    #endregion
}
