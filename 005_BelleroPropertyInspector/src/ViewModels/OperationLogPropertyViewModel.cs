/*
 * Edits a boolean operation-log property of a graphic object and keeps its input-enabled state in
 * step with the alarm service. Every read of Data also recomputes IsPropertyInputEnabled. So both
 * the setter's comparison and the Data notification raised on each model change refresh it. The
 * setter pushes the new value to the graphic object, records undo, assigns the model and raises a
 * modified notification.
 */
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using System.ComponentModel;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.Infrastructure.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    internal class OperationLogPropertyViewModel : AbstractPropertyViewModel
    {
        private IAlarmService _alarmService;
        private ITargetService _targetService;

        public OperationLogPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            _targetService = targetService;
            // targetService is dereferenced directly, so a null argument throws here.
            _alarmService = targetService.AlarmService;
        }

        public override object Data
        {
            get
            {
                var valueContainer = Property.Value as IValueContainer;
                if (valueContainer != null)
                {
                    // The stored data must be a bool; the cast throws for any other type, null
                    // included.
                    CheckOperationLogEnabled((bool)valueContainer.Data);
                    return valueContainer.Data;
                }
                return null;
            }

            set
            {
                if (!Equals(Data, value))
                {
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);
                    // Marks the change as coming from the inspector before the value reaches the
                    // graphic object.
                    IsValueChangedFromPropertyInspector = true;


                    UpdatePropertyAndValue(newValue);

                    if (GraphicObject != null)
                    {
                        // The graphic object gets the value before undo is recorded and before
                        // Property.Value is assigned below.
                        GraphicObject.SetPropertyValue(Property, newValue);
                    }

                    if (UndoGroup != null)
                    {
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            UndoableCommand command = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(),
                                oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                            UndoGroup.Push(command, false);
                        }
                    }

                    // With no property, the undo record is still made, but nothing is assigned or
                    // announced.
                    if (Property == null) return;
                    Property.Value = newValue;

                    // A child property reports "P_" plus its parent's name and is marked checked;
                    // a top-level property reports its own name.
                    if (Property.Parent != null)
                    {
                        var pname = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(pname));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                }
            }
        }

        private void CheckOperationLogEnabled(bool data)
        {
            // The group entry read is "Operation Log;Enabled", the group name followed by the
            // setting name.
            const string key = "Operation Log;";
            var value = (bool)_alarmService.OperationLogGroup[key + "Enabled"];

            // Input stays enabled while either this property is on or the operation-log group is
            // enabled. Only both off disables it: data false with the group setting false gives
            // false.
            IsPropertyInputEnabled = data || value;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _alarmService = null;
            _alarmService = null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Re-raising Data makes the view read it again, which re-runs the enabled check
            // against the alarm service.
            OnPropertyChanged(() => Data);
        }
    }
}
