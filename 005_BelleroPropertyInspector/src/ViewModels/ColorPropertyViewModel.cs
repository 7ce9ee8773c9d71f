/*
 * Edits one brush property whose value holds child properties named ColorIndexEnabled, Value and
 * Transparency, and records each edit as an undoable group. Colour picks go through SelectedColor
 * and bindings go through SetBinding. Both reach UpdateColorValue, which writes the children and
 * then calls PushCommand to diff them against a snapshot taken at construction or after the
 * previous push. A child ColorTransparencyPropertyViewModel edits the Transparency child, receives
 * colour changes through NotifyColorChanged and reports its own modifications back through
 * OnPropertyModified. The view model also follows colour-set changes from the resolved
 * IColorSetManager, and Dispose unhooks both of these links.
 */
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.CommonControls.Interface;
using Bellero.DomainLayer;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Controls.Colors;
using Bellero.Infrastructure.Converters.ColorControls;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.PropertyInspector.Interface;
using Bellero.PropertyInspector.Views.Converters;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Keeps _selectedColor as the colour without transparency, while the BrushValue in Property
    /// holds the stored state; the read-only text and brush properties are rebuilt from both on
    /// every read.
    /// </summary>
    public class ColorPropertyViewModel : AbstractPropertyViewModel, IUpdatableBindingInfo
    {
        #region Fileds

        /// <summary>
        /// Raised with the colour read from the full property value, transparency included, after a
        /// colour edit, a colour-set change or a property change; the transparency child view model
        /// subscribes to it in Initialize.
        /// </summary>
        public Action<ColorElement> NotifyColorChanged;

        #endregion

        #region Private Fileds

        private ColorSelectorType _colorSelectorType;
        /// <summary>
        /// Snapshot of the whole BrushValue that serves as the before side of the next undo
        /// command; it is replaced with a fresh clone after every PushCommand.
        /// </summary>
        private IPropertyValue _oldValue;
        /// <summary>
        /// Colour without transparency. It is assigned directly in Initialize and
        /// OnColorSetChanged, so those paths neither write the property nor push an undo step.
        /// </summary>
        private ColorElement _selectedColor;

        #endregion Private Fileds

        #region Public Constructors

        public ColorPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, bool isPropertyMarkerVisible, IColorControl colorSetControl = null, IColorControl standardColorControl = null) : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            Initialize(isPropertyMarkerVisible, colorSetControl, standardColorControl);
            UIMetadata = new PropertyInspectorMetadata() { PropertyResourceKey = "COLOR" };
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 잠금기능 상태를 나타냅니다.
        /// </summary>
        public bool IsPropertyMarkerVisible { get; set; } = true;

        public string ColorLabel => this.PropertyDisplayName;

        public ColorSelectorType ColorSelectorType
        {
            get { return this._colorSelectorType; }
            set
            {
                this._colorSelectorType = value;
                this.OnPropertyChanged(() => this.ColorSelectorType);
            }
        }

        public IColorControl ColorSetControl { get; set; }

        public ColorElement SelectedColor
        {
            get => this._selectedColor;
            set
            {
                // && binds tighter than ||. A bound property therefore always takes the write
                // path, even for an equal or null colour, while an unbound one ignores null and
                // unchanged values. With IsBinding true and a null value, the args carry neither
                // colour nor value, so UpdateColorValue writes nothing.
                if (null != value && !value.Equals(this._selectedColor) || this.IsBinding)
                {
                    this._selectedColor = value;

                    // The args carry only the colour, so UpdateColorValue takes its colour branch
                    // and pushes an undo step.
                    ColorValueChangedEventArgs args = new ColorValueChangedEventArgs(this.Name) { ColorElement = this._selectedColor };
                    this.UpdateColorValue(args);
                    this.OnPropertyChanged(() => this.SelectedColor);
                    // Notifies with the colour rebuilt from the property just written, which
                    // includes its transparency, rather than with the value that was passed in.
                    var colorElement = BrushHelper.ToColorElement(this.Property.Value as BrushValue);
                    this.NotifyColorChanged?.Invoke(colorElement);
                }
            }
        }
        
        public string SelectedColorText
        {
            get
            {
                var brushValue = (BrushValue)this.Property.Value;
                // First throws if the brush has no Value child. A bound colour yields the selector
                // type and the binding's element name joined by a colon, such as IndirectColor
                // followed by the ElementName; otherwise the converter's label is used.
                var valueProperty = brushValue.Children.First(x => x.Name.Equals("Value"));
                // IndirectColor의 경우
                if (valueProperty.Value is IBinding binding)
                    return $"{ColorSelectorType.ToString()}:{binding.ElementName}";
                var convertedLabel = new ColorElementToLabelConverter().Convert(this.SelectedColor, null, null, null);
                if (null != convertedLabel)
                    return convertedLabel.ToString();
                return null;
            }
        }

        public System.Windows.Media.SolidColorBrush SelectedColorWithBind
        {
            get
            {
                var brushValue = (BrushValue)this.Property.Value;
                var valueProperty = brushValue.Children.First(x => x.Name.Equals("Value"));
                // IndirectColor의 경우
                if (valueProperty.Value is IBinding binding)
                {
                    // A bound colour has no concrete value here, so a fixed white brush is shown
                    // instead.
                    return new SolidColorBrush(Colors.White);
                }
                ColorElementToBrushConverter converter = new ColorElementToBrushConverter();
                // The as cast yields null if the converter returns anything other than a
                // SolidColorBrush.
                return converter.Convert(this.SelectedColor, null, null, null) as System.Windows.Media.SolidColorBrush;
            }
        }

        public IColorControl StandardColorControl { get; set; }

        public ColorTransparencyPropertyViewModel TransparencyViewModel { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override void Reset()
        {
            // Fallbacks used when neither default source provides a value: colour-index mode with
            // value 0.
            int resetColorValue = 0;
            bool isColorIndex = true;

            // Prefers the target object's own default for this property; the clone is read only
            // for its IsColorIndex flag and its Value.
            var defaultProperty = TargetObject.DefaultOf(Property);
            if(defaultProperty != null)
            {
                var defaultValue = defaultProperty.Value?.Clone() as BrushValue;
                if(defaultValue != null)
                {
                    isColorIndex = defaultValue.IsColorIndex;
                    resetColorValue = defaultValue.Value;
                }
            }
            else
            {
                // Without an object default, a per-name default dictionary is read for its
                // ColorIndexEnabled and Value entries, and the casts require a bool and an int.
                if (BrushHelper.BrushItemDefaultValues[Property.Name] is IDictionary<string, object> defaultValue)
                {
                    isColorIndex = (bool)defaultValue["ColorIndexEnabled"];
                    resetColorValue = (int)defaultValue["Value"];
                }
            }

            // The selector type is set before SelectedColor so the mode already matches the reset
            // colour when it is written and recorded.
            this.ColorSelectorType = isColorIndex ? ColorSelectorType.IndirectColor : ColorSelectorType.ColorSet;
            // Going through the SelectedColor setter writes the children and pushes an undo step,
            // unless the reset colour equals the current one and the property is not bound.
            this.SelectedColor = ColorHelper.GetResetColorElement(isColorIndex, UnityContainer.Resolve<IColorSetManager>(), resetColorValue);
        }

        public override void SetBinding(IBinding binding)
        {
            // The base call runs first; then the binding object itself is stored in the Value
            // child and recorded for undo.
            base.UpdatePropertyAndValue(binding);
            
            // ColorIndexEnabled follows the current selector mode and is true only in
            // IndirectColor mode.
            ColorValueChangedEventArgs args = new ColorValueChangedEventArgs(this.Name) { Value = binding, ColorIndexEnabled = this.ColorSelectorType.Equals(ColorSelectorType.IndirectColor)};

            this.UpdateColorValue(args);
        }

        public void UpdateBindingInfo(IBindingInfo bindingInfo)
        {
            // Nothing changes when either the metadata or the info is null; otherwise both binding
            // flags are copied and passed on to the transparency child.
            if (this.UIMetadata != null && bindingInfo != null)
            {
                this.UIMetadata.IsBindingTarget = bindingInfo.IsBindingTarget;
                this.UIMetadata.IsBindingSource = bindingInfo.IsBindingSource;

                this.TransparencyViewModel?.UpdateBindingInfo(bindingInfo);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // All cleanup, base disposal included, runs only when disposing is true.
            if (disposing)
            {
                base.Dispose(disposing);

                IColorSetManager colorSetManager = UnityContainer?.Resolve<IColorSetManager>();
                if (null != colorSetManager)
                {
                    // Matches the subscription made in Initialize, so the colour-set manager stops
                    // calling OnColorSetChanged on this instance.
                    colorSetManager.ColorSetChanged -= this.OnColorSetChanged;
                    colorSetManager = null;
                }

                if (null != TransparencyViewModel)
                {
                    // Unhooks both directions of the link set up in Initialize before the child is
                    // disposed.
                    this.NotifyColorChanged -= this.TransparencyViewModel.OnColorChanged;
                    this.TransparencyViewModel.PropertyModified -= this.OnPropertyModified;
                    this.TransparencyViewModel.Dispose();
                    this.TransparencyViewModel = null;
                }
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // 현재 선택된 ColorElement
            var colorElement = BrushHelper.ToColorElement(this.Property.Value as BrushValue);
            // After any base property change the colour is re-read from the property and the three
            // derived bindings are refreshed, since SelectedColorText and SelectedColorWithBind
            // have no backing fields.
            this.NotifyColorChanged?.Invoke(colorElement);
            this.OnPropertyChanged(() => this.SelectedColor);
            this.OnPropertyChanged(() => this.SelectedColorText);
            this.OnPropertyChanged(() => this.SelectedColorWithBind);
        }

        #endregion Protected Methods

        #region Private Methods

        private void Initialize(bool isPropertyMarkerVisible, IColorControl colorSetControl, IColorControl standardColorControl)
        {
            // Baseline for the first undo command.
            this._oldValue = Property.Value.Clone();
            IColorSetManager colorSetManager = UnityContainer.Resolve<IColorSetManager>();
            // Removing before adding leaves exactly one subscription even if this handler was
            // already attached.
            colorSetManager.ColorSetChanged -= this.OnColorSetChanged;
            colorSetManager.ColorSetChanged += this.OnColorSetChanged;
            // Injected controls are used as given; otherwise defaults are built from the
            // colour-set manager and the target service's script accessor.
            if (null == colorSetControl)
            {
                this.ColorSetControl = new ColorSetControl(colorSetManager);
            }
            else
            {
                this.ColorSetControl = colorSetControl;
            }
            if (null == standardColorControl)
            {
                this.StandardColorControl = new StandardColorControl(TargetService.ScriptAccessor);
            }
            else
            {
                this.StandardColorControl = standardColorControl;
            }

            // 투명도를 제거한 colorElement
            ColorElement colorElement = BrushHelper.ToColorElementWithoutTransparency(this.Property.Value as BrushValue);
            this._selectedColor = colorElement;
            // The selector mode starts from the stored colour: IndirectColor for an indirect
            // colour, ColorSet for any other.
            if (_selectedColor.IsIndirect)
            {
                this._colorSelectorType = ColorSelectorType.IndirectColor;
            }
            else
            {
                this._colorSelectorType = ColorSelectorType.ColorSet;
            }
            this.IsPropertyMarkerVisible = isPropertyMarkerVisible;
            // First throws if the brush has no Transparency child.
            var transparencyProperty = this.Property.Children.First(x => x.Name.Equals("Transparency"));
            // The transparency child shares the undo group and services. It starts from the colour
            // without transparency, or from Colors.Transparent when none can be built, and
            // inherits the marker visibility set just above.
            this.TransparencyViewModel = new ColorTransparencyPropertyViewModel(transparencyProperty, this.UndoGroup, this.GraphicObject, this.FocusManager, this.Factories, this.TargetService, this.PropertyMarkerContainer, this.UnityContainer)
            {
                //투명도를 제거한 colorElement
                Color = BrushHelper.ToColorElementWithoutTransparency(this.Property.Value as BrushValue)?.Color ?? Colors.Transparent,
                IsPropertyMarkerVisible = this.IsPropertyMarkerVisible,
                UIMetadata = new PropertyInspectorMetadata()
            };
            // The child's edits come back through OnPropertyModified, and colour edits made here
            // reach it through NotifyColorChanged.
            this.TransparencyViewModel.PropertyModified += this.OnPropertyModified;
            this.NotifyColorChanged += this.TransparencyViewModel.OnColorChanged;
            this.OnPropertyChanged(() => this.SelectedColor);
        }

        private void OnColorSetChanged(object sender, EventArgs e)
        {
            var colorElement = BrushHelper.ToColorElement(this.Property.Value as BrushValue);
            // Only colours chosen by id follow a colour-set change. For those, the index is kept
            // and the colour is replaced by the one now resolved from the property value; other
            // colours stay as they are.
            if (_selectedColor.UseColorId)
            {
                // Written straight to the field, so this refresh neither writes the property nor
                // pushes an undo step.
                _selectedColor = new ColorElement(colorElement.Color, _selectedColor.ColorIndex) { UseColorId = true };
                this.OnPropertyChanged(() => this.SelectedColor);
                // 현재 선택된 ColorElement
                var currentColorElement = BrushHelper.ToColorElement(this.Property.Value as BrushValue);
                this.NotifyColorChanged?.Invoke(currentColorElement);
                this.OnPropertyChanged(() => this.SelectedColorWithBind);
                this.OnPropertyChanged(() => this.SelectedColorText);
            }
        }

        private void OnPropertyModified(object sender, PropertyChangedEventArgs e)
        {
            // Relays the transparency child's modifications as this view model's own.
            base.OnPropertyModified(e);
        }

        private void PushCommand()
        {
            // Without an undo group no command is built, but the snapshot is still refreshed at
            // the end.
            if (null != this.UndoGroup)
            {
                List<UndoableCommand> commandList = new List<UndoableCommand>();

                var brushValue = (BrushValue)this.Property.Value;
                #region ColorIndexEnabled
                // Each of the three children gets one command from its snapshot value to a clone
                // of its current value, so the group always has three entries. For example,
                // picking a new colour changes ColorIndexEnabled and Value, while the Transparency
                // command has the same old and new value unless that child changed since the last
                // push.
                var property = brushValue.Children.First(x => x.Name.Equals("ColorIndexEnabled"));
                IPropertyValue value = property.Value.Clone();
                IPropertyValue oldValue = this._oldValue.Children.First(x => x.Name.Equals("ColorIndexEnabled")).Value;
                CommonUpdatePropertyCommand coloIndexCmd = new CommonUpdatePropertyCommand(this.GraphicObject, property, property.GetFullName(), oldValue, value);
                commandList.Add(coloIndexCmd);
                #endregion

                #region Value
                property = brushValue.Children.First(x => x.Name.Equals("Value"));
                value = property.Value.Clone();
                oldValue = this._oldValue.Children.First(x => x.Name.Equals("Value")).Value;
                CommonUpdatePropertyCommand valueCmd = new CommonUpdatePropertyCommand(this.GraphicObject, property, property.GetFullName(), oldValue, value);
                commandList.Add(valueCmd);
                #endregion

                #region Transparency
                property = brushValue.Children.First(x => x.Name.Equals("Transparency"));
                value = property.Value.Clone();
                oldValue = this._oldValue.Children.First(x => x.Name.Equals("Transparency")).Value;
                CommonUpdatePropertyCommand transparencyCmd = new CommonUpdatePropertyCommand(this.GraphicObject, property, property.GetFullName(), oldValue, value);
                commandList.Add(transparencyCmd);
                #endregion

                // The group's description combines the graphic object's name and this property's
                // name.
                UpdatePropertiesCommand groupCommand = new UpdatePropertiesCommand(commandList, this.FocusManager) { Description = $"{this.GraphicObject.Name} {this.Name} Value Changed" };
                this.UndoGroup.Push(groupCommand, false, true);
            }

            // The next push diffs against the state just recorded.
            this._oldValue = this.Property.Value.Clone();
        }

        private void UpdateColorValue(ColorValueChangedEventArgs e)
        {
            var brushValue = (BrushValue)this.Property.Value;
            var colorIndex = e.ColorElement;
            // A colour takes precedence over a value. When both are null, nothing is written and
            // no undo step is pushed.
            if (null != colorIndex)
            {
                var colorElement = colorIndex;
                bool value = colorElement.UseColorId;
                var intValue = colorElement.Value;
                var colorIndexEnabled = brushValue.Children.First(x => x.Name.Equals("ColorIndexEnabled"));

                // For example, a colour chosen by id writes true into ColorIndexEnabled and its
                // Value into Value, each converted to the child's declared type.
                colorIndexEnabled.Value = PropertyHelper.GetPropertyValue(value, colorIndexEnabled.Type);
                var propertyValue = brushValue.Children.First(x => x.Name.Equals("Value"));
                propertyValue.Value = PropertyHelper.GetPropertyValue(intValue, propertyValue.Type);
                this.PushCommand();
            }
            else if (null != e.Value)
            {
                bool value = e.ColorIndexEnabled;
                IPropertyValue objValue = e.Value;
                if (objValue is IBinding binding)
                {
                    // A binding is synchronized before it is stored, and unlike a colour it goes
                    // into the Value child without conversion.
                    binding.Synchronize();
                }

                var colorIndexEnabled = brushValue.Children.First(x => x.Name.Equals("ColorIndexEnabled"));
                colorIndexEnabled.Value = PropertyHelper.GetPropertyValue(value, colorIndexEnabled.Type);

                var propertyValue = brushValue.Children.First(x => x.Name.Equals("Value"));
                propertyValue.Value = objValue;

                this.PushCommand();
            }
        }

        #endregion Private Methods
    }
}
