/*
 * An enum property view model whose Reset restores the property's default value, refreshes the
 * item texts and pushes the default through UpdatePropertyAndValue. After that it always raises a
 * change for the property, adds a critical error with empty text to a bindable property, and asks
 * a target that implements IModelValidate to validate the property by its full name.
 */
using System.ComponentModel;

using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.Practices.Unity;

using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// RangeEnumPropertyViewModel.
    /// </summary>
    public class RangeEnumPropertyViewModel : EnumPropertyViewModel
    {
        public RangeEnumPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, System.Collections.Generic.IEnumerable<Bellero.SharedInterfaces.Interfaces.IEnumValueItem> enumItems = null)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, null)
        {
        }

        /// <summary>
        /// Value, the items and UpdatePropertyAndValue change only when the target has a default
        /// for the property. The change notice, the error and the validation request run in every
        /// case.
        /// </summary>
        public override void Reset()
        {
            IProperty defaultProperty = TargetObject.DefaultOf(Property);

            if (defaultProperty != null)
            {
                Value = defaultProperty.Value?.Clone();
                this.UpdateItemsOnLanguageChange();

                this.UpdatePropertyAndValue(defaultProperty.Value);
            }

            this.OnPropertyChanged(Property, new PropertyChangedEventArgs(Property.Name));

            (Property as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Critical, string.Empty));
            (TargetObject as IModelValidate)?.Validate(Property.GetFullName());
        }
    }
}
