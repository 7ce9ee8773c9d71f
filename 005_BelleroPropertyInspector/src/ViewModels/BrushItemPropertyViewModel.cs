/*
 * Property-inspector row for a single brush item, which inherits all behaviour from
 * PropertyViewModel except Reset. Reset prefers the target object's own default for this property.
 * If there is none, it uses the brush-item default table keyed by the property's name.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    #region - Usings -

    using System.Linq.Expressions;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using Bellero.Infrastructure;
    using System.Linq;

    #endregion
	
	public class BrushItemPropertyViewModel : PropertyViewModel
    {

        #region Constructor
        public BrushItemPropertyViewModel(
            IProperty property, 
            IUndoRedoGroup undoGroup, 
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager, 
            IFactoryAggregator factoryAggregator, 
            ITargetService targetService, 
            Bellero.DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer, 
            IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            
        }
        #endregion

        #region - Public Methods -

        public override void Reset()
        {
            // check if parent has a property with the same name and get the default value from there
            var property = this.TargetObject.DefaultOf(this.Property);
            if (property != null)
            {
                // The default is assigned through the Value setter using the result of Clone; a
                // default with a null Value sets Value to null.
                this.Value = property.Value?.Clone();
            }
            else
            {
                // if there is no specific default value, get the default value from the BrushItemDefaultValues dictionary
                var defaultValue = BrushHelper.BrushItemDefaultValues[Property.Name];
                // The table entry is written through Data, so the normal Data path applies; a null
                // entry leaves the current value unchanged.
                if (defaultValue != null)
                {
                    this.Data = defaultValue;
                }
            }
        }

        #endregion

    }
}
