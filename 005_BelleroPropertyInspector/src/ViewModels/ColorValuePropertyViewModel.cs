/*
 * Lets the user pick the color of one entry of a brush property, either as an RGB value or as an
 * index into a color set. SelectedColor holds the chosen ColorElement; setting it informs
 * listeners through ColorChangedEventHandler. SelectedColorText and SelectedColorWithBind derive a
 * label and a swatch brush from it, or a fixed display while the property is data-bound.
 * OnColorChanged follows edits to the color set, Reset restores defaults taken from the parent
 * brush property, and SetBinding forwards a binding to the same listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.CommonControls.Interface;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Controls.Colors;
using Bellero.Infrastructure.Converters.ColorControls;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.PropertyInspector.Interface;
using Bellero.PropertyInspector.Views.Converters;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ColorValuePropertyViewModel : AbstractPropertyViewModel, IOnColorChanged, IUpdatableBindingInfo
    {
        #region events 

        /// <summary>
        /// Receives each color or binding choice made here as ColorValueChangedEventArgs carrying
        /// this property's Name. The view model only raises it, so whoever subscribes decides how
        /// the brush is updated.
        /// </summary>
        public ColorElementChangedEventHandler ColorChangedEventHandler;

        #endregion

        #region private fields

        private ColorSelectorType _colorSelectorType;

        private ColorElement _selectedColor;

        /// <summary>
        /// Remembers the mode the entry started in, so Reset can restore ID or RGB selection
        /// whatever mode the user switched to later.
        /// </summary>
        private readonly bool _isColorIdInitially;

        #endregion //private fields

        #region properties 
        public bool IsPropertyMarkerVisible { get; set; } = true;

        #endregion //properties 

        #region constructors

        public ColorValuePropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, ColorElement colorElement, List<object> source = null) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Both color controls are created per view model; the color set control gets its
            // colors through the resolved IColorSetManager.
            var colorSetManager = unityContainer.Resolve<IColorSetManager>();
            ColorSetControl = new ColorSetControl(colorSetManager);
            StandardColorControl = new StandardColorControl(targetService?.ScriptAccessor);


            _isColorIdInitially = colorElement.UseColorId;

            // The selector starts in the mode matching the initial element: ID for color-set
            // indices, RGB otherwise.
            _colorSelectorType = colorElement.UseColorId ? ColorSelectorType.ID : ColorSelectorType.RGB;

            _selectedColor = colorElement;

            ListCollection = source;
        }

        #endregion //Constructors

        #region AbstractPropertyViewModel implementation

        /// <summary>
        /// Label taken from the parent property's name; null when there is no parent.
        /// </summary>
        public string ColorLabel => Parent?.Name;

        public override PropertyInspectorMetadata UIMetadata
        {
            get
            {
                return base.UIMetadata;
            }
            set
            {
                base.UIMetadata = value;
            }
        }

        public ColorSelectorType ColorSelectorType
        {
            get
            {
                return _colorSelectorType;
            }
            set
            {
                // Notification is raised only on a real change of mode.
                if (_colorSelectorType != value)
                {
                    _colorSelectorType = value;
                    OnPropertyChanged(() => ColorSelectorType);
                }
            }
        }

        public IColorControl ColorSetControl { get; set; }

        public List<object> ListCollection { get; set; }

        /// <summary>
        /// Selected color.
        /// </summary>
        public ColorElement SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                // While a binding is active the assignment always goes through, even for null or
                // an equal element, so listeners still hear about it. Otherwise null and equal
                // values are ignored.
                if ((value != null && !value.Equals(_selectedColor)) || IsBinding)
                {
                    _selectedColor = value;

                    // Listeners are told before the view is notified of the new selection.
                    ColorChangedEventHandler?.Invoke(this, new ColorValueChangedEventArgs(Name) { ColorElement = _selectedColor });

                    OnPropertyChanged(() => SelectedColor);
                }
            }
        }

        public string SelectedColorText
        {
            get
            {
                if (IsDataBound)
                {
                    // A bound entry shows the mode and the bound element name, for example
                    // ID:Level in ID mode or RGB:Level in RGB mode.
                    return $"{ColorSelectorType.ToString()}:{ElementName}";
                }

                return new ColorElementToLabelConverter().Convert(SelectedColor, null, null, null).ToString();
            }
        }

        public SolidColorBrush SelectedColorWithBind
        {
            get
            {
                if (IsDataBound)
                {
                    // A bound entry has no concrete color to convert, so a white swatch is shown
                    // instead.
                    return new SolidColorBrush(Colors.White);
                }
                ColorElementToBrushConverter brushConverter = new ColorElementToBrushConverter();
                return brushConverter.Convert(SelectedColor, null, null, null) as SolidColorBrush;
            }
        }

        public IColorControl StandardColorControl { get; set; }

        #endregion

        #region PropertyViewModel implementation 

        protected override void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            if (e.PropertyName == Property?.GetFullName())
            {
                // GetErrors answers only for SelectedColorWithBind, so that is the name raised to
                // refresh the error display.
                OnPropertyChanged(nameof(SelectedColorWithBind));
            }
        }

        public override System.Collections.IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == nameof(SelectedColorWithBind))
            {
                // Builds the dotted path from the outermost ancestor down to this property; for
                // example, Self, Parent, Root gives Root.Parent.Self.
                var name = Property.AncestorsAndSelf().Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                return (TargetObject as INotifyDataErrorInfo).GetErrors(name);
            }
            return null;
        }

        public void OnColorChanged(ColorElement colorElement)
        {
            // if ColorSelectorType is ColorId, update Selected Color because ColorSet or its orders are editable.
            if (_selectedColor.UseColorId)
            {
                // The new color keeps the existing ColorIndex and ID mode. Writing the field
                // directly bypasses the SelectedColor setter, so ColorChangedEventHandler is not
                // raised and only the view refreshes. RGB entries ignore the change.
                _selectedColor = new ColorElement(colorElement.Color, _selectedColor.ColorIndex) { UseColorId = true };
                OnPropertyChanged(() => SelectedColor);

                OnPropertyChanged(() => SelectedColorWithBind);
                OnPropertyChanged(() => SelectedColorText);
            }
        }

        public override void Reset()
        {
            // Used when neither the parent's default nor the helper table supplies values: color
            // index on, value 0.
            bool colorIndexEnabled = true;
            int value = 0;

            // Defaults are looked up on the parent brush property, because this entry is one part
            // of it.
            IProperty defaultPropertyValue = TargetObject.DefaultOf(Property.Parent);

            if (defaultPropertyValue != null)
            {
                // Only a BrushValue default supplies values, and they are read from its clone.
                if (defaultPropertyValue.Value?.Clone() is BrushValue propertyValue)
                {
                    colorIndexEnabled = propertyValue.IsColorIndex;
                    value = propertyValue.Value;
                }
            }
            else if (BrushHelper.BrushItemDefaultValues[Property.Parent.Name] is IDictionary<string, object> valuesDictionary)
            {
                colorIndexEnabled = (bool)valuesDictionary["ColorIndexEnabled"];
                value = (int)valuesDictionary["Value"];
            }

            // Restores the mode the entry was created with.
            if (_isColorIdInitially)
            {
                ColorSelectorType = ColorSelectorType.ID;
            }
            else
            {
                ColorSelectorType = ColorSelectorType.RGB;
            }

            // The reset element is built from the default mode and value, then assigned through
            // SelectedColor. Listeners are therefore told only when it differs from the current
            // element or a binding is active.
            var colorElement = ColorHelper.GetResetColorElement(colorIndexEnabled, UnityContainer.Resolve<IColorSetManager>(), value);
            SelectedColor = colorElement;
        }

        public override void SetBinding(IBinding binding)
        {
            UpdatePropertyAndValue(binding);
            // ColorIndexEnabled tells listeners whether the binding should be read as a color
            // index; it is true only in ID mode.
            ColorChangedEventHandler?.Invoke(this, new ColorValueChangedEventArgs(Name) { Value = binding, ColorIndexEnabled = ColorSelectorType.Equals(ColorSelectorType.ID) });
        }

        #endregion

        #region IUpdatableBindingInfo members

        public void UpdateBindingInfo(IBindingInfo bindingInfo)
        {
            if (UIMetadata != null && bindingInfo != null)
            {
                UIMetadata.IsBindingTarget = bindingInfo.IsBindingTarget;
                UIMetadata.IsBindingSource = bindingInfo.IsBindingSource;
            }
        }

        #endregion //IUpdatableBindingInfo members

        #region OnPropertyChanged

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Every change reported by the base also refreshes the three color-derived properties,
            // because each depends on binding state and the selected element.
            OnPropertyChanged(() => SelectedColor);
            OnPropertyChanged(() => SelectedColorText);
            OnPropertyChanged(() => SelectedColorWithBind);
        }

        #endregion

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
