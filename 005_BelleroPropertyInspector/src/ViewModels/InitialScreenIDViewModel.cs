/*
 * Shows and edits a screen object's initial screen ID and offers, as choices, the IDs the screen
 * service returns for that screen. The constructor reads the object's ScreenID and loads
 * InitialScreensIds from it. The Data setter converts the chosen value, applies it with an undo
 * record, and raises a modified notification named after the parent or after the property itself.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Bellero.DomainLayer.Services.ScreenDesign.Property;

namespace Bellero.PropertyInspector.ViewModels
{
    public class InitialScreenIDViewModel : AbstractPropertyViewModel
    {
        private ITargetService _targetService;
        public override object Data
        {
            get
            {
                // Null when the property value carries no raw data.
                var valueContainer = Property.Value as IValueContainer;
                return valueContainer?.Data;
            }

            set
            {
                // An equal value returns at once, so re-selecting the current ID records no undo
                // step and sends no notification.
                if (!Equals(Data, value))
                {
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);

                    UpdatePropertyAndValue(newValue);

                    if (UndoGroup != null)
                    {
                        // With a focus manager undo callback, the model is assigned here and the
                        // callback gets the old and new value objects. Otherwise the model isn't
                        // assigned directly, and the command carries the raw old and new data.
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            Property.Value = newValue;
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            UndoableCommand command = new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(),
                                oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                            UndoGroup.Push(command, false, true);
                        }
                    }
                    else
                    {
                        Property.Value = newValue;
                    }

                    // A child property reports "P_" plus its parent's name and marks itself
                    // checked, so a child of "Screen" raises "P_Screen"; a top-level property
                    // raises its own name.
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

        private ObservableCollection<int> initialScreensIds;
        public ObservableCollection<int> InitialScreensIds
        {
            get { return initialScreensIds; }

            set { initialScreensIds = value; }
        }

        public InitialScreenIDViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            _targetService = targetService;
            // When present, ScreenID must hold a boxed int; an absent value leaves
            // InitialScreensIds null.
            object screenIdValue = ((IPropertyCollectionCore)graphicObj.Properties)["ScreenID"];
            if (screenIdValue != null)
            {
                var id = (int)screenIdValue;
                LoadInitialScreenIds(id);
            }
        }

        public void LoadInitialScreenIds(int id)
        {
            // A missing target service, a missing screen service or a null result sets the list to
            // null rather than to an empty collection.
            var value = _targetService?.ScreenService?.GetInitialScreenIds(id);

            if (value != null)
            {
                InitialScreensIds = new ObservableCollection<int>(value);
            }
            else
            {
                InitialScreensIds = null;
            }            
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Runs for both disposing and finalizer calls, dropping the ID list and the service
            // reference.
            initialScreensIds = null;
            _targetService = null;
        }
    }
}
