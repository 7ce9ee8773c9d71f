/*
 * Builds the location text for a variable validation message as "folder.variable". A missing
 * folder is shown as "All Variables", and any item type other than VariableFeedbackItem throws.
 */
using System;
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Interfaces;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region VariableFeedbackMessage

    public class VariableFeedbackMessage : FeedbackMessage
    {
        #region Constructors

        public VariableFeedbackMessage( ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory ) :
            base( feedbackItem, source, targetService, localizationFactory )
        {
            var item = FeedbackItem as VariableFeedbackItem;

            if ( item != null )
            {
                Property = item.PropertyName;
                // A missing variable service gives a null variable, so only the folder part
                // remains.
                var variable = TargetService.VariableService?.QueryProvider.FindById( ( FeedbackItem as VariableFeedbackItem ).VariableID );

                IVariableService variableService = TargetService.VariableService;
                // The folder is matched by FolderID against the service's folder list.
                IVariableFolder folder = variableService?.Folders?.FirstOrDefault( fld => fld.ID == ( FeedbackItem as VariableFeedbackItem ).FolderID );

                var path = new StringBuilder();
                // For example, folder "Motors" with variable "Speed" gives "Motors.Speed". With no
                // folder it is "All Variables.Speed", and with neither it is "All Variables.".
                path.Append( folder != null ? folder.Name + "." : "All Variables." );
                path.Append( variable != null ? variable.Name : string.Empty );
                Path = path.ToString();
            }

            else
            {
                // The exception is thrown after the base constructor has already run.
                throw new ArgumentException();
            }
        }

        #endregion
    }

    #endregion
}
