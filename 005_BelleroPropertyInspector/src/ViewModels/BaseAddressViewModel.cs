/*
 * Presents one boolean-valued property in the property inspector and broadcasts each change to it.
 * The Data setter converts the old and new inputs to property values, records them for undo, and
 * writes the new value into the property. It then publishes an UpdateVariableBaseAddressEvent
 * carrying the stored flag through the event aggregator resolved from the Unity container at
 * construction. The getter reads the flag from the property's value container, and a
 * property-changed override re-raises the Data notification so bound views pick up outside
 * changes.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.ComponentModel;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Base Address Properyt View Model
    /// </summary>
    public class BaseAddressViewModel : AbstractPropertyViewModel
    {
        #region Members

        /// <summary>
        /// Resolved from the Unity container in the constructor. The setter reaches it with a
        /// null-conditional call, so the publish is skipped whenever it is null.
        /// </summary>
        private IEventAggregator _aggregator;
        private IFactoryAggregator factoryAggregator;
        private IScreenFocusManager focusManager;
        private IPropertyObject graphicObj;
        private IProperty property;
        private IPropertyMarkerContainer propertyMarkerContainer;
        private ITargetService targetService;
        private IUndoRedoGroup undoGroup;
        private IUnityContainer unityContainer;

        #endregion Members

        #region Constructors

        public BaseAddressViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer
            ) : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.property = property;
            this.undoGroup = undoGroup;
            this.graphicObj = graphicObj;
            this.focusManager = focusManager;
            this.factoryAggregator = factoryAggregator;
            this.targetService = targetService;
            this.propertyMarkerContainer = propertyMarkerContainer;
            this.unityContainer = unityContainer;
            this._aggregator = unityContainer.Resolve<IEventAggregator>();
        }

        #endregion Constructors

        #region Properties

        public override object Data
        {
            set
            {
                // Static object.Equals handles nulls, so assigning the value already held, or null
                // over null, does nothing: no undo entry, no event and no notification.
                if (!Equals(Data, value))
                {
                    // Both values are converted with the same property Type. The old one must be
                    // read here, before Property.Value is overwritten below.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);
                    UndoRedo(oldValue, newValue);

                    UpdatePropertyAndValue(newValue);
                    Property.Value = newValue;
                    // The payload is read back from Data after the assignment, so listeners
                    // receive the newly stored flag. The cast requires the container to hold a
                    // bool at this point.
                    _aggregator?.GetEvent<UpdateVariableBaseAddressEvent>().Publish((bool)Data);

                    OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(Property.Name));
                }
            }
            get
            {
                // Returns null when the property value is not an IValueContainer.
                var valueContainer = Property.Value as IValueContainer;
                if (valueContainer != null)
                {
                    return valueContainer.Data;
                }

                return null;
            }
        }

        #endregion Properties

        #region Functions
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // Runs after the base handling so that any change reported for the underlying property
            // also refreshes bindings to Data.
            OnPropertyChanged(() => Data);
        }
        #endregion Functions
    }
}
