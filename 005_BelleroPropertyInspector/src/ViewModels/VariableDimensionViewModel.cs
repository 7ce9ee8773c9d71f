/*
 * Edits the Dimensions text of a variable type that is the inspection target. Reading Data returns
 * the target's Dimensions. Writing it converts the text through the variable type's GetValue,
 * records undo, stores the result and publishes VariableDimensionChangeEvent with the new
 * dimensions. When the target is not a variable type, the value goes to the inspected property
 * instead. IsDimensionEnable disables editing for symbol variables.
 */
using System;
using System.Linq.Expressions;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public class VariableDimensionViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Used to publish VariableDimensionChangeEvent after the dimensions change.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Last dimensions read or written. It is returned unchanged when the target is not a
        /// variable type.
        /// </summary>
        private object _Data;
        private bool _IsDimensionEnable;

        public VariableDimensionViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                                          IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator,
                                          ITargetService targetService,
                                          IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(
                property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer,
                unityContainer)
        {
            _eventAggregator = unityContainer.Resolve<IEventAggregator>();
            // Casts TargetObject to IVariableType, so construction needs a variable-type target.
            // Symbols start with dimension editing disabled.
            IsDimensionEnable = !((IVariableType) TargetObject).IsSymbol;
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
                // Refreshes the cached value from the target on every read.
                if (TargetObject is IVariableType)
                {
                    _Data = (TargetObject as IVariableType).Dimensions;
                }
                return _Data;
            }
            set
            {
                if (Equals(Data, value) == false)
                {
                    const bool changeResult = false;

                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, null, changeResult);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, null, changeResult);
                    IsValueChangedFromPropertyInspector = true;

                    var tmpVariableType = TargetObject as IVariableType;
                    if (tmpVariableType != null)
                    {
                        // The variable type converts the text into a dimension. A null result
                        // leaves the dimensions, undo stack and event untouched, but the
                        // modification notice below is still raised.
                        var dimension = tmpVariableType.GetValue(value.ToString());

                        if (dimension != null)
                        {
                            if (UndoGroup != null)
                            {
                                var updateUndoStack = FocusManager?.UpdateUndoStack;

                                if (updateUndoStack != null)
                                {
                                    updateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                                }
                                else
                                {
                                    var change = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager);
                                    UndoGroup.Push(change);
                                }
                            }
                            // Stored after the undo entry is made. It is then re-read, so _Data
                            // and the published event carry the value as the variable type keeps
                            // it.
                            tmpVariableType.Dimensions = dimension;
                            _Data = tmpVariableType.Dimensions;
                            _eventAggregator.GetEvent<VariableDimensionChangeEvent>().Publish(tmpVariableType.Dimensions);
                        }
                    }
                    else
                    {
                        GraphicObject?.SetPropertyValue(Property, newValue);

                        // Without a property there is nothing to store or notify, so the setter
                        // stops here.
                        if (Property == null)
                        {
                            return;
                        }

                        Property.Value = newValue;
                    }

                    // A child property reports under its parent's name with a P_ prefix and sets
                    // IsChecked. For example, a parent Array gives P_Array. A top-level property
                    // uses its own name and clears IsChecked.
                    if (Property.Parent != null)
                    {
                        var Name = "P_" + Property.Parent.Name;
                        OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(Name));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(Property.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether dimension is enable or not.
        /// </summary>
        /// <remarks></remarks>
        public bool IsDimensionEnable
        {
            get { return _IsDimensionEnable; }
            set
            {
                // Notification is raised on every set, even when the value is unchanged.
                _IsDimensionEnable = value;
                OnPropertyChanged(() => IsDimensionEnable);
            }
        }
        #endregion // Properties 

        #region Control Overrides

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        /// <remarks></remarks>
        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // On any property change, the target's Dimensions is reassigned from Data's text and
            // the event is republished. Data is then re-announced, and only after that does the
            // base handle the change.
            if (TargetObject is IVariableType)
            {
                var variable = TargetObject as IVariableType;
                variable.Dimensions = Data.ToString();
                _eventAggregator.GetEvent<VariableDimensionChangeEvent>().Publish(variable.Dimensions);
            }
            OnPropertyChanged(() => Data);
            base.OnPropertyChanged(sender, e);
        }
        #endregion
    }
}
