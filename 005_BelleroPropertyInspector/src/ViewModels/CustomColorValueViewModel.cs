/*
 * Edits a brush-valued property through a nested color editor and records each edit for undo. The
 * constructor takes the brush held by the property and converts it to a color element without
 * transparency. It wraps the brush's child named "Value" in a ColorValuePropertyViewModel limited
 * to reset and constant markers. Color changes raised by that nested editor return through
 * OnColorChanged, which, while the property still holds a brush, works out the new value, records
 * the old and new values through the focus manager or as a grouped undo command, and writes the
 * new value into the nested target property. Dispose removes the handler added in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.CommonControls;
using Bellero.CommonControls.ColorControls;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Custom value The View Model for the input Element
    /// </summary>
    public class CustomColorValueViewModel : AbstractPropertyViewModel
    {
        #region Properties

        /// <summary>
        /// Nested editor for the brush's "Value" child; it raises the color change events handled
        /// here and receives the new values.
        /// </summary>
        public ColorValuePropertyViewModel ViewModel { get; set; }
        #endregion Properties

        #region Constructors

        public CustomColorValueViewModel(IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            ColorSelectorType type)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                  propertyMarkerContainer, unityContainer)
        {
            // The property must hold a BrushValue here, since its Children are read directly. The
            // child lookup below yields null when no child is named "Value".
            var brush = Property.Value as BrushValue;
            var colorElement = BrushHelper.ToColorElementWithoutTransparency(brush);
            ViewModel = new ColorValuePropertyViewModel(brush.Children.FirstOrDefault(x => x.Name == "Value"), undoGroup, graphicObj,
                focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, colorElement, new List<object> { type });

            var resourceKey = "";

            // Only reset and constant markers are offered, and the nested editor is neither a
            // binding source nor a binding target.
            ViewModel.UIMetadata = new PropertyInspectorMetadata
            {
                PropertyResourceKey = resourceKey,
                SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant,
                IsBindingSource = false,
                IsBindingTarget = false
            };
            // Dispose removes this handler with another delegate on the same method and instance,
            // which delegate equality treats as the same handler.
            ViewModel.ColorChangedEventHandler +=  new ColorElementChangedEventHandler(OnColorChanged);
            ViewModel.ColorSelectorType = type;
        }

        private void OnColorChanged(object sender, ColorValueChangedEventArgs e)
        {
            // Changes that arrive after the property stops holding a brush are ignored, so nothing
            // is recorded or written.
            if (Property.Value is BrushValue)
            {
                PushUndoStack(e);
            }
        }

        private void PushUndoStack(ColorValueChangedEventArgs e)
        {
            var commands = new List<UndoableCommand>();

            var colorPropertyViewModel = ViewModel;

            if (colorPropertyViewModel != null)
            {
                // Taken before the target property is overwritten below, so it reflects the
                // previous value.
                var oldValue = colorPropertyViewModel.Value.Clone();
                // An explicit value in the event wins. Otherwise the color element's numeric
                // Value, the second item of the pair, is converted with the nested editor's Type;
                // UseColorId plays no part.
                var newValue = e.Value ?? DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(ToDataFromClorElement(e.ColorElement).Item2, colorPropertyViewModel.Type);
                // A binding supplied as the new value is synchronized before it is recorded and
                // stored.
                if(e.Value is IBinding)
                {
                    ((IBinding)e.Value).Synchronize();
                }
                if (UndoGroup != null)
                {
                    // When the focus manager supplies an UpdateUndoStack delegate, recording is
                    // handed to it and no command is collected here. Otherwise a property update
                    // command is built from the raw value data.
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject,
                         colorPropertyViewModel.GetFullName(), oldValue, newValue
                        );
                    }
                    else
                    {
                        var cmd = new CommonUpdatePropertyCommand(GraphicObject, colorPropertyViewModel,
                             colorPropertyViewModel.GetFullName(), UndoRedoHelper.GetValueData(oldValue),
                             UndoRedoHelper.GetValueData(newValue)
                        );
                        commands.Add(cmd);
                    }
                }

                // Assigned whether or not an undo record was made, so the change still applies
                // when UndoGroup is null.
                colorPropertyViewModel.TargetProperty.Value = newValue;
            }
            // The list is non-empty only on the fallback path above, which also required
            // UndoGroup, so Push never runs on a null group. For example, object "Rect1" and
            // property "Fill" give the description "Rect1 Fill Value Changed".
            if (commands.Count > 0)
            {
                var cmd = new UpdatePropertiesCommand(commands, FocusManager)
                {
                    Description = GraphicObject?.Name + " " + e.PropertyName + " Value Changed"
                };
                UndoGroup.Push(cmd);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                ViewModel.ColorChangedEventHandler -= new ColorElementChangedEventHandler(OnColorChanged);
            }
        }
        /// <summary>
        /// Pairs UseColorId with the numeric color Value. Only the second item is used when
        /// building a new value.
        /// </summary>
        private Tuple<bool, int> ToDataFromClorElement(ColorElement colorElement)
        {
            return new Tuple<bool, int>(colorElement.UseColorId, colorElement.Value);
        }
        #endregion Constructors
    }
}
