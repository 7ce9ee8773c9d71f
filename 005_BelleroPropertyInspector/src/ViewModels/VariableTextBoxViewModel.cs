/*
 * Handles a text box whose Data is a variable name stored inside the property value. Setting Data
 * records the selected variable's data type, writes the new value to the graphic object, records
 * undo through the focus manager or a pushed command, then stores the value on the property and
 * raises a modification event. isDataChangedFromPropertyInspector is true during that write and
 * makes OnPropertyChanged skip OnConditionDeterminerValueModified for changes the setter itself
 * causes.
 */
using System.ComponentModel;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class VariableTextBoxViewModel : AbstractPropertyViewModel
    {
        #region Private Fields
        private ITargetService _targetService;
        #endregion

        #region Constructor
        public VariableTextBoxViewModel( IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer )
            : base( property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer )
        {
            _targetService = targetService;
        }
        
        #endregion Constructor

        #region Overrided Properties
        public override object Data
        {
            get
            {
                // Data is null when the property value is not an IValueContainer.
                IValueContainer propertyValue = Property.Value as IValueContainer;
                if( propertyValue!= null)
                {
                    return propertyValue.Data;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // An equal value does nothing, so no undo entry is recorded.
                if( !System.Object.Equals( Data , value ) )
                {
                    string selectedVariable = value as string;
                    // VariableType is refreshed first; a value that is not a string looks up null.
                    GetVariableType( selectedVariable );

                    isDataChangedFromPropertyInspector = true;

                    // The old value is built from Data before the write replaces it.
                    IPropertyValue oldValue = PropertyHelper.GetPropertyValue( Data, Type );
                    IPropertyValue newValue = PropertyHelper.GetPropertyValue( value, Type );

                    IsValueChangedFromPropertyInspector = true;
                    GraphicObject.SetPropertyValue( Property, newValue );

                    // Undo is recorded only with an undo group; the focus manager's
                    // UpdateUndoStack is preferred, otherwise a command with the raw value data is
                    // pushed.
                    if( UndoGroup != null )
                    {
                        if( FocusManager?.UpdateUndoStack != null )
                        {
                            FocusManager.UpdateUndoStack( GraphicObject, Property?.GetFullName(), oldValue, newValue );
                        }
                        else
                        {
                            var command = new CommonUpdatePropertyCommand( GraphicObject, Property, Property?.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager );
                            UndoGroup.Push( command );
                        }
                    }

                    if (Property != null)
                    {
                        Property.Value = newValue;
                        // A child property raises "P_" plus the parent's name (parent "Font" gives
                        // "P_Font") and sets IsChecked; a top-level one raises its own name and
                        // clears IsChecked.
                        if (Property.Parent != null)
                        {
                            string pName = "P_" + Property.Parent.Name;
                            OnPropertyModified(new PropertyChangedEventArgs(pName));
                            IsChecked = true;
                        }
                        else
                        {
                            IsChecked = false;
                            OnPropertyModified( new PropertyChangedEventArgs( Property.Name ) );
                        }

                        // Reset after the write so later outside changes trigger the condition
                        // update again.
                        isDataChangedFromPropertyInspector = false;
                    }
                }
            }
        }

        /// <summary>
        /// True only while the Data setter is writing.
        /// </summary>
        private bool isDataChangedFromPropertyInspector;

        private string variableType;
        public string VariableType
        {
            get => variableType;
            set => SetProperty(ref variableType, value);
        }
        #endregion

        #region Overrided Methods
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        protected override void OnPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Every change also re-raises Data, which reads the current property value.
            base.OnPropertyChanged(sender, e);
            base.OnPropertyChanged(()=>Data);

            if(!isDataChangedFromPropertyInspector)
            {
                OnConditionDeterminerValueModified();
            }
        }

        /// <summary>
        /// VariableType becomes null when the name is not found or no variable service is
        /// available.
        /// </summary>
        private void GetVariableType(string selectedVariable)
        {
            IVariable variable = _targetService?.VariableService?.FindByName(selectedVariable);
            VariableType = variable != null ? variable.DataType : null;
        }
        #endregion
    }
}
