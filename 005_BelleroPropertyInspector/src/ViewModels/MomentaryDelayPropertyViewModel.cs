/*
 * Edits a momentary delay value together with the ClickTrigger;MomentaryDelayCheckBox property
 * that switches it on. Data writes positive integers to the inspected property, recording undo and
 * raising a modification notice. IsMomentaryDelayEnabled reads the checkbox flag from the graphic
 * object's property table and writes it back with its own undo entry. The checkbox property is
 * looked up at construction and cached in a field. Enabling through a CheckAndClone delegate can
 * swap that cached property for its clone.
 */
using System.ComponentModel;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public class MomentaryDelayPropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Cached checkbox property. It is replaced by the CheckAndClone result when it is an
        /// IPropertyExt.
        /// </summary>
        private IProperty momentaryDelayProperty;

        /// <summary>
        /// Semicolon-separated path. It is used whole as the key into GraphicObject.Properties and
        /// split into segments for GetProperty.
        /// </summary>
        private readonly string momentaryDelayPropertyName = "ClickTrigger;MomentaryDelayCheckBox";

        public MomentaryDelayPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                                      IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
                                      ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer,
                                      IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                    propertyMarkerContainer, unityContainer)
        {
            // Cached once here. Later writes through the flag use this field, while reads go
            // through the property table.
            momentaryDelayProperty = GetMomentaryDelayCheckBoxProperty();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the Data.
        /// </summary>
        /// <remarks></remarks>
        public override object Data
        {
            get
            {
                var t = Property.Value as IValueContainer;
                return t == null ? null : t.Data;
            }
            set
            {
                // Zero and negative values are ignored, so the stored delay stays positive.
                if( (int)value <= 0)
                {
                    return;
                }
                if( Equals( Data, value) == false)
                {
                    int result;
                    // Only values whose text parses as an integer are stored. Others leave the
                    // property unchanged.
                    if( int.TryParse( value.ToString(), out result))
                    {
                        var oldValue = PropertyHelper.GetPropertyValue(Data, Type, null, false);
                        var newValue = PropertyHelper.GetPropertyValue(value, Type, null, false);

                        // Marks the change as coming from the inspector before the property and
                        // graphic object are updated.
                        IsValueChangedFromPropertyInspector = true;

                        UpdatePropertyAndValue(newValue);

                        GraphicObject.SetPropertyValue(Property, newValue);
                        // The focus manager's UpdateUndoStack delegate is preferred. Only without
                        // it is a CommonUpdatePropertyCommand pushed to the undo group. With no
                        // undo group, nothing is recorded.
                        if (UndoGroup != null)
                        {
                            var updateUndoStack = FocusManager?.UpdateUndoStack;
                            if (updateUndoStack != null)
                            {
                                updateUndoStack(GraphicObject, Property.GetFullName(), oldValue, newValue);
                            }
                            else
                            {
                                var change = new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(),
                                                                       oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                                UndoGroup.Push(change);
                            }
                        }

                        // Property is read into a local and checked before the value and
                        // notification are applied.
                        var p = Property;
                        if (p != null)
                        {
                            p.Value = newValue;
                            if (p.Parent != null)
                            {
                                // A child property reports under its parent's name with a P_
                                // prefix and sets IsChecked. For example, a parent Delay gives
                                // P_Delay. A top-level property uses its own name and clears
                                // IsChecked.
                                var Name = "P_" + p.Parent.Name;
                                OnPropertyModified(new PropertyChangedEventArgs(Name));
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                                OnPropertyModified(new PropertyChangedEventArgs(p.Name));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether MomentaryDelayCheckBox is checked or not.
        /// </summary>
        public bool IsMomentaryDelayEnabled
        {
            get
            {
                // Read from the graphic object's property table on every get, not from the cached
                // field.
                return GetIsMomentaryDelayEnabled();
            } 
            set
            {
                // Converted with the Bool type, so the undo entry and the graphic object receive a
                // property value rather than a raw bool.
                var newValue = PropertyHelper.GetPropertyValue(value, "Bool", null, false);
                var oldValue = GetIsMomentaryDelayEnabled();

                // Nothing is written when the flag is unchanged, but the notification at the end
                // is still raised.
                if (oldValue != value)
                {
                    // Looked up again rather than taken from the cached field, so the undo entry
                    // records the property's current value.
                    var oldMomentaryDelayProperty = GetMomentaryDelayCheckBoxProperty();

                    // If the checkbox property cannot be found, no undo entry or value is written.
                    if (oldMomentaryDelayProperty != null)
                    {
                        var updateUndoStack = FocusManager?.UpdateUndoStack;

                        if (updateUndoStack != null)
                        {
                            updateUndoStack(GraphicObject, oldMomentaryDelayProperty.GetFullName(), oldMomentaryDelayProperty.Value, newValue);
                        }
                        else
                        {
                            UndoGroup?.Push(new CommonUpdatePropertyCommand(GraphicObject,
                                oldMomentaryDelayProperty, oldMomentaryDelayProperty.GetFullName(),
                                oldMomentaryDelayProperty.Value.GetValueData(), newValue.GetValueData(), FocusManager));
                        }

                        // When CheckAndClone is present, the new value is written to its clone,
                        // and the cached property is replaced by the clone when it is an
                        // IPropertyExt. Without CheckAndClone the cached property gets the value.
                        if (momentaryDelayProperty.CheckAndClone != null)
                        {
                            var newMomentaryDelayProperty = momentaryDelayProperty.CheckAndClone(
                                momentaryDelayProperty,
                                null);

                            var propertyExt = momentaryDelayProperty as IPropertyExt;
                            if (propertyExt != null)
                            {
                                // The IPropertyExt is told about the clone before the cached field
                                // switches to it. The clone then receives the value.
                                propertyExt.RaiseDefaultUpdateEvent(newMomentaryDelayProperty);
                                momentaryDelayProperty = newMomentaryDelayProperty;

                                GraphicObject.SetPropertyValue(newMomentaryDelayProperty, newValue);
                            }
                            else
                            {
                                // When CheckAndClone returns null, the cached property receives
                                // the value instead.
                                GraphicObject.SetPropertyValue(newMomentaryDelayProperty ?? momentaryDelayProperty, newValue);
                            }
                        }
                        else
                        {
                            GraphicObject.SetPropertyValue(momentaryDelayProperty, newValue);
                        }
                    }
                }

                // Raised for every set, including unchanged values, so the checkbox re-reads the
                // table.
                OnPropertyChanged(() => IsMomentaryDelayEnabled);
            }
        }

        private bool GetIsMomentaryDelayEnabled()
        {
            // Cast to bool, so the table entry under the full path is expected to hold a boolean.
            return (bool)GraphicObject.Properties[momentaryDelayPropertyName];
        }

        private IProperty GetMomentaryDelayCheckBoxProperty()
        {
            // Split gives the segments ClickTrigger and MomentaryDelayCheckBox, which are passed
            // to GetProperty as a path.
            return GraphicObject.Properties.GetProperty(momentaryDelayPropertyName.Split(';'));
        }

        #endregion // Properties
    }
}
