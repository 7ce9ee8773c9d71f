/*
 * Builds the message for a variable item, with Path in the form "folder.variable" and both names
 * found through the variable service. Any other item type throws ArgumentException.
 */
using System;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public class VariableFeedbackMessage : FeedbackMessage
    {
        public VariableFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory) : base(feedbackItem, source, targetService, localizationFactory)
        {
            if (FeedbackItem is VariableFeedbackItem variableFeedbackItem)
            {
                Property = variableFeedbackItem.PropertyName;
                var variable = TargetService.VariableService?.QueryProvider.FindById(variableFeedbackItem.VariableID);
                var variableFolder = TargetService.VariableService?.Folders?.FirstOrDefault(folder => folder.ID == variableFeedbackItem.FolderID);
                var path = new StringBuilder();
                // Example: folder "Motors" and variable "Speed" give "Motors.Speed". An unknown
                // folder gives "All Variables.Speed". When the variable lookup fails or the
                // service is missing, the item's own Name is used instead.
                path.Append(variableFolder != null ? variableFolder.Name + "." : "All Variables.");
                path.Append(variable != null ? variable.Name : variableFeedbackItem.Name);
                Path = path.ToString();
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
