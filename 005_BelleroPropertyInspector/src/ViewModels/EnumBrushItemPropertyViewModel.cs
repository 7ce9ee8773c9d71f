/*
 * Enum property editor for brush item properties whose Reset restores the target object's stored
 * default when one exists, and otherwise falls back to a per-name default from BrushHelper.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using BrushHelper = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.BrushHelper;


namespace Bellero.PropertyInspector.ViewModels
{
    public class EnumBrushItemPropertyViewModel : EnumPropertyViewModel
    {
        public EnumBrushItemPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, IEnumerable<IEnumValueItem> enumItems = null)
              : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, enumItems)
        {
        }

        public override void Reset()
        {
            // The target object's own default for this property takes precedence over the brush
            // item table below.
            var reset = TargetObject.DefaultOf(Property);

            if (reset != null)
            {
                // A clone of the default's value is assigned, not the default's value itself.
                Value = reset.Value?.Clone();
            }
            else
            {
                // Fallback when the target has no default: the table is keyed by property name,
                // and a null entry leaves the property unchanged.
                var defValue = BrushHelper.BrushItemDefaultValues[Property.Name];
                if (defValue != null)
                {
                    Data = defValue;
                }
            }
        }
    }
}
