/*
 * Builds the message for a user-defined type item. The resolved IVariableTypeService looks up the
 * element by ID, and Path is the item's Type followed by the FullName that was found. Other item
 * types throw ArgumentException.
 */
using System;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public class VariableTypeFeedbackMessage : FeedbackMessage
    {
        public VariableTypeFeedbackMessage(ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory)
            : base(feedbackItem, source, targetService, localizationFactory)
        {
            if (FeedbackItem is VariableTypeFeedbackItem variableFeedbackItem)
            {
                Property = variableFeedbackItem.PropertyName;
                var variableTypeService = ServiceLocator.Current.GetInstance<IVariableTypeService>();
                if (variableTypeService != null)
                {
                    // Items whose Type equals the Structure value are looked up as structure
                    // elements; all others are looked up as variable types.
                    var variableType = variableFeedbackItem.Type == UdtTypes.Structure.ToString() ? variableTypeService.GetStructureElementById(variableFeedbackItem.VariableID) : variableTypeService.GetVariableTypeById(variableFeedbackItem.VariableID);
                    var path = new StringBuilder();
                    if (!string.IsNullOrEmpty(variableFeedbackItem.Type))
                    {
                        path.Append(variableFeedbackItem.Type + ".");
                    }

                    // Example: Type "Structure" and FullName "Motor.Speed" give
                    // "Structure.Motor.Speed". If nothing is found the path ends with a bare dot,
                    // such as "Structure.". Path is not set at all when no service is resolved.
                    path.Append(variableType != null ? variableType.FullName : string.Empty);
                    Path = path.ToString();
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
