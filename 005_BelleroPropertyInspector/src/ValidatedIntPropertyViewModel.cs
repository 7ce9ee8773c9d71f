/*
 * Lets the property inspector edit an integer property, ignoring input that does not parse as an
 * int or falls outside the inclusive Minimum to Maximum range taken from the metadata. The Data
 * setter drives each edit. It converts the old and new values and writes the new value to the
 * graphic object. It then records an undo step, either through the focus manager or by pushing a
 * command itself. Finally it stores the value on the property and raises a notification for the
 * parent or for the property itself. A flag set during that setter tells OnPropertyChanged to skip
 * the condition-determiner update for inspector-made edits.
 */
using System;
using System.Linq.Expressions;

using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector
{
	public class ValidatedIntPropertyViewModel : AbstractPropertyViewModel
	{
        #region Private Fields

        private string displayType;
        private bool isDataChangedFromPropertyInspector;

        #endregion

        #region Constructor

        public ValidatedIntPropertyViewModel(IProperty property
            , IUndoRedoGroup undoGroup
            , IPropertyObject graphicObj
            , IScreenFocusManager focusManager                
            , IFactoryAggregator factoryAggregator
            , ITargetService targetService
            , IPropertyMarkerContainer propertyMarkerContainer
            , IUnityContainer unityContainer
            , PropertyInspectorMetadata metadata) : base(property
                                                    , undoGroup
                                                    , graphicObj
                                                    , focusManager                                                     
                                                    , factoryAggregator
                                                    , targetService
                                                    , propertyMarkerContainer
                                                    , unityContainer)
        {
            // Falls back to "Int" when the property has no DisplayType value or when that value is
            // not a string.
            DisplayType = property.GetValueOrDefault("DisplayType") as string ?? "Int";
            // Bounds are inclusive. With Minimum 0 and Maximum 10, inputs "0" and "10" are
            // applied, while "-1" and "11" are ignored.
            Minimum = metadata.Minimum;
            Maximum = metadata.Maximum;
        }

        #endregion

        #region Properties

        public override object Data
        {
            get
            {
                // Yields null when the property's value is not an IValueContainer, so Data can be
                // null for an unset value.
                var valueContainer = Property.Value as IValueContainer;
                return valueContainer != null ? valueContainer.Data : null;
            }
            set
            {
                // Assigning the current value again does nothing, so a no-op edit produces no undo
                // step and no notification.
                if (!Equals(Data, value))
                {
                    int intValue = 0;
                    // Input is parsed from its string form, so "42" and 42 both pass. Null,
                    // non-numeric text such as "3.5", and numbers beyond the Int32 range are
                    // dropped silently.
                    if (value != null && Int32.TryParse(value.ToString(), out intValue))
                    {
                        if (Minimum <= intValue && intValue <= Maximum)
                        {
                            // Marks the edit as inspector-made, so OnPropertyChanged does not
                            // recompute the condition-determiner state if the writes below raise
                            // it.
                            isDataChangedFromPropertyInspector = true;

                            // Captured before any write, so the undo step can restore the previous
                            // value.
                            var oldValue = Data.GetPropertyValue(Type);
                            var newValue = value.GetPropertyValue(Type);

                            UpdatePropertyAndValue(newValue);

                            IsValueChangedFromPropertyInspector = true;

                            GraphicObject.SetPropertyValue(Property, newValue);

                            if (UndoGroup != null)
                            {
                                // The focus manager path builds and pushes the undo command
                                // itself. Otherwise a CommonUpdatePropertyCommand holding the raw
                                // data is pushed here. With no UndoGroup, no undo step is recorded
                                // at all.
                                if (FocusManager?.UpdateUndoStack != null)
                                {
                                    // NOTE: Updatestack crees undo-command, adds it to current focused context and finally pushes 
                                    //       it to internal undogroup.
                                    FocusManager.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldValue, newValue);
                                }
                                else
                                {
                                    var cmd = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName()
                                        , oldValue.GetValueData(), newValue.GetValueData(), FocusManager);

                                    UndoGroup.Push(cmd);
                                }
                            }

                            if (Property == null)
                            {
                                return;
                            }

                            Property.Value = newValue;

                            // For a composition member, the notification uses the parent's name
                            // prefixed with "P_". For example, parent "Border" gives "P_Border".
                            if (Property.Parent != null)
                            {
                                var parentPropName = "P_" + Property.Parent.Name;
                                OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(parentPropName));
                                // NOTE: If this modify was done on a property which is member of composition
                                //       than mark parent as overriden
                                IsChecked = true;
                            }
                            else
                            {
                                // NOTE: If this is the parent which makes the groups then let's rest the override marker.
                                //       (because it may came that user "assigned" a composition on composition picker)
                                IsChecked = false;
                                OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(Property.Name));
                            }

                            isDataChangedFromPropertyInspector = false;
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public string DisplayType
        {
            get { return this.displayType; }
            set
            {
                if (!string.Equals(this.displayType, value))
                {
                    this.displayType = value;
                    OnPropertyChanged("DisplayType");
                }
            }
        }

        /// <summary>
        /// Inclusive upper bound read by the Data setter. It is set from metadata in the
        /// constructor but stays writable, and changing it raises no notification.
        /// </summary>
        public int Maximum { get; set; }

        public int Minimum { get; set; }

        #endregion

        #region Public Methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Event Handlers

        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            
            // Re-announces Data after any underlying property change, so bound editors re-read the
            // current value.
            OnPropertyChanged(() => Data);

            if (!isDataChangedFromPropertyInspector)
            {
                // Update the IsChecked property for condition determiner column
                OnConditionDeterminerValueModified();
            }
        }
        #endregion
    }
}
