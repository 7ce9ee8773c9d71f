using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.ServiceLocation;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region VariableTypeFeedbackMessage

    /// <summary>
    /// Builds "Type.FullName" for a user-defined type finding.
    /// </summary>
    public class VariableTypeFeedbackMessage : FeedbackMessage
    {
        public VariableTypeFeedbackMessage( ITargetService targetService, IFeedbackItem feedbackItem, string source, ILocalizationFactory localizationFactory ) :
            base( feedbackItem, source, targetService, localizationFactory )
        {
            var item = FeedbackItem as VariableTypeFeedbackItem;

            if ( item != null )
            {
                Property = item.PropertyName;
                var variableTypeService = ServiceLocator.Current.GetInstance<IVariableTypeService>();

                // If the locator yields no type service, Path is never assigned.
                if ( variableTypeService != null )
                {
                    // A Type equal to the Structure name resolves the ID as a structure element;
                    // any other value resolves it as a variable type.
                    var variableType = item.Type == UdtTypes.Structure.ToString() ? variableTypeService.GetStructureElementById( item.VariableID ) :
                         variableTypeService.GetVariableTypeById( item.VariableID );

                    var path = new StringBuilder();

                    // The type prefix is added even when the lookup fails, which gives a path such
                    // as "Structure.".
                    if ( !string.IsNullOrEmpty( item.Type ) )
                    {
                        path.Append( item.Type + "." );
                    }

                    path.Append( variableType != null ? variableType.FullName : string.Empty );
                    Path = path.ToString();
                }
            }

            else
            {
                throw new System.ArgumentException();
            }
        }
    }

    #endregion
}
