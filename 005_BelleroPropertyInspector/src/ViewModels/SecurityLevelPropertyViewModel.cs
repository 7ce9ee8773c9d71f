/*
 * Edits a security level in the property inspector, writing each change to both the graphic object
 * and the property and recording a SecurityLevelUpdatePropertyCommand so undo and redo can reapply
 * the level to a user group. Change notifications use the parent's key when the property is
 * nested.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Events;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Windows;
using System.ComponentModel;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    using Bellero.SharedInterfaces.Interfaces;

    internal class SecurityLevelPropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Kept so it can be passed to each undo command this view model creates.
        /// </summary>
        private IUnityContainer unityContainer;

        public SecurityLevelPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.unityContainer = unityContainer;
        }

        public override object Data
        {
            get
            {
                var valueContainer = Property.Value as IValueContainer;
                return valueContainer?.Data;
            }
            set
            {
                // Equal values return early, so no undo entry or notification is produced.
                if (!Equals(Data, value))
                {
                    // Both values are converted to this view model's Type before anything changes;
                    // the old one is read from the still unchanged Data.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, null, false);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, null, false);

                    IsValueChangedFromPropertyInspector = true;
                    UpdatePropertyAndValue(newValue);
                    GraphicObject.SetPropertyValue(Property, newValue);

                    // Without an undo group the change is still applied but not recorded.
                    if (UndoGroup != null)
                    {
                        var command = new SecurityLevelUpdatePropertyCommand(GraphicObject, Property, oldValue, newValue, FocusManager, unityContainer);
                        UndoGroup.Push(command, false, false);
                    }

                    Property.Value = newValue;

                    // A nested property reports the parent's key, "P_" plus the parent's name, and
                    // marks itself checked; a top-level one reports its own name and is unchecked.
                    if (Property.Parent != null)
                    {
                        var parentLocalizationKey = "P_" + Property.Parent.Name;

                        OnPropertyModified(new PropertyChangedEventArgs(parentLocalizationKey));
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

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Every forwarded property change also raises a change for Data so bindings to it read
            // the value again.
            base.OnPropertyChanged(() => Data);
        }
    }
}
