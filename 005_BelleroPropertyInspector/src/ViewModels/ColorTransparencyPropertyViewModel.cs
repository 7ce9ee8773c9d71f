/*
 * Edits the transparency part of a brush property in the property inspector. Color holds a preview
 * color that OnColorChanged refreshes from a color element. Value, errors and reset go through the
 * PropertyViewModel base against the underlying IProperty and TargetObject. Validation errors are
 * looked up by the property's dotted path and are reported under the names ElementName and Data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.CommonControls.Interface;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Controls.Colors;
using Bellero.PropertyInspector.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ColorTransparencyPropertyViewModel : PropertyViewModel, IOnColorChanged, IUpdatableBindingInfo
    {
        #region properties 

        /// <summary>
        /// Preview color shown with the transparency editor; it stays transparent until
        /// OnColorChanged supplies a color.
        /// </summary>
        public Color Color { get; set; } = Colors.Transparent;

        public bool IsPropertyMarkerVisible { get; set; } = true;

        #endregion

        #region constructors 

        public ColorTransparencyPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        #endregion

        #region PropertyViewModel implementation 

        protected override void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            if (Property != null && e.PropertyName == Property?.GetFullName())
            {
                // Raises a change for whichever name the view reads errors under: ElementName when
                // the value is a binding, otherwise Data, so the view calls GetErrors again.
                OnPropertyChanged(Property.Value is IBinding ? nameof(ElementName) : "Data");
            }
        }

        public override System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "ElementName" || propertyName == "Data")
            {
                // Aggregate puts each later element in front, so the sequence Self, Parent, Root
                // yields Root.Parent.Self. TrimStart then strips any leading dots left by an empty
                // name.
                var name = Property.AncestorsAndSelf().Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                return (TargetObject as INotifyDataErrorInfo).GetErrors(name);
            }
            return null;
        }

        public void OnColorChanged(ColorElement colorElement)
        {
            Color color = colorElement.Color;
            // FromRgb keeps only red, green and blue and sets alpha to 255, so the preview is
            // opaque whatever alpha the incoming color has.
            Color = Color.FromRgb(color.R, color.G, color.B);
            OnPropertyChanged(() => Color);
        }

        public override void Reset()
        {
            // Prefers the target object's own default for this property. The brush helper's table,
            // keyed by the parent property's name, is used only when that default is null.
            IProperty defaultPropertyValue = TargetObject.DefaultOf(Property);

            if (defaultPropertyValue != null)
            {
                Value = defaultPropertyValue.Value;
            }
            else if (BrushHelper.BrushItemDefaultValues[Property.Parent.Name] is IDictionary<string, object> valuesDictionary)
            {
                // The table stores transparency as an int, which is converted to this view model's
                // value Type.
                Value = PropertyHelper.GetPropertyValue((int)valuesDictionary["Transparency"], Type, null, false);
            }
        }

        #endregion

        #region IUpdatableBindingInfo members

        public void UpdateBindingInfo(IBindingInfo bindingInfo)
        {
            if (UIMetadata != null && bindingInfo != null)
            {
                // Copies both binding flags onto the UI metadata; nothing changes when either the
                // metadata or the binding info is null.
                UIMetadata.IsBindingTarget = bindingInfo.IsBindingTarget;
                UIMetadata.IsBindingSource = bindingInfo.IsBindingSource;
            }
        }

        #endregion //IUpdatableBindingInfo members

        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
