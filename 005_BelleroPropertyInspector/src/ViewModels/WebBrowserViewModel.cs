/*
 * Handles a property whose Data reads and writes the raw data held in the property's value
 * container. The setter builds old and new property values, updates this view-model and the
 * graphic object, records undo through the focus manager or a pushed command, then stores the
 * value on the property and raises a modification event named after the property or "P_" plus its
 * parent. Every property change also re-raises Data.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Interfaces.Internal;
using System.ComponentModel;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    class WebBrowserViewModel : AbstractPropertyViewModel
    {
        #region Constructor
        public WebBrowserViewModel( IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer )
            : base( property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer )
        {
        }
        #endregion

        #region Public Properties
        public override object Data
        {
            get
            {
                // Data is null when the property value is not an IValueContainer.
                IValueContainer propertyValue = Property.Value as IValueContainer;
                if( propertyValue != null )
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
                    // The old value is built from Data before UpdatePropertyAndValue replaces it.
                    IPropertyValue oldValue = PropertyHelper.GetPropertyValue( Data , Type );
                    IPropertyValue newValue = PropertyHelper.GetPropertyValue( value , Type );

                    IsValueChangedFromPropertyInspector = true;
                    // Unlike VariableTextBoxViewModel, this setter calls UpdatePropertyAndValue
                    // before writing to the graphic object.
                    UpdatePropertyAndValue( newValue );
                    GraphicObject.SetPropertyValue( Property , newValue );

                    // Undo is recorded only with an undo group; the focus manager's
                    // UpdateUndoStack is preferred, otherwise a command with the raw value data is
                    // pushed.
                    if( UndoGroup != null )
                    {
                        if( FocusManager?.UpdateUndoStack != null )
                        {
                            FocusManager.UpdateUndoStack( GraphicObject , Property?.GetFullName() , oldValue , newValue );
                        }
                        else
                        {
                            var command = new CommonUpdatePropertyCommand( GraphicObject , Property , Property?.GetFullName() , oldValue.GetValueData() , newValue.GetValueData(), FocusManager );
                            UndoGroup.Push( command );
                        }
                    }
                    if( Property != null )
                    {
                        Property.Value = newValue;
                        // A child property raises "P_" plus the parent's name (parent "Font" gives
                        // "P_Font") and sets IsChecked; a top-level one raises its own name and
                        // clears IsChecked.
                        if( Property.Parent != null )
                        {
                            string pName = "P_" + Property.Parent.Name;
                            OnPropertyModified( new PropertyChangedEventArgs( pName ) );
                            IsChecked = true;
                        }
                        else
                        {
                            IsChecked = false;
                            OnPropertyModified( new PropertyChangedEventArgs( Property.Name ) );
                        }
                    }
                }
            }
        }
        #endregion

        #region Overrided Methods
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Re-raises Data after every change so the view rereads the current value.
            base.OnPropertyChanged(() => Data);

        }
        #endregion
    }
}
