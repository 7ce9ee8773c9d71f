/*
 * Backs a property bound to a variable. ElementName and VariableType derive names from the
 * binding's element path, cutting at the last and first dot respectively. ValueUpdate only accepts
 * array-indirect text when the target supports it and, for variable bindings, appends ".Value" to
 * names of known variables before handing the input to base. Error lookups and error-changed
 * notifications are tied to ElementName and Data, and every property change also calls
 * OnConditionDeterminerValueModified.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities.AutoCompleteHelper;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.PropertyInspector.ViewModels
{
    public class VariablePropertyViewModel : AbstractPropertyViewModel
    {
        #region Private Fields
        private ITargetService _targetService;
        #endregion Private Fields

        #region Constructor
        public VariablePropertyViewModel( IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer )
            : base( property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer )
        {
            _targetService = targetService;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// A plain auto-property here, not read from the property value.
        /// </summary>
        public override object Data { get; set; }

        public string ElementName
        {
            get
            {
                string variableName = Binding?.ElementName;
                if( variableName != null )
                {
                    // Cuts at the last dot: "Tank.Level.Value" gives "Tank.Level"; with index > 0
                    // a name with no dot or only a leading dot stays unchanged.
                    int index = variableName.LastIndexOf( "." , StringComparison.OrdinalIgnoreCase );
                    if( index > 0 )
                    {
                        variableName = variableName.Substring( 0 , index );//remove the .value
                    }
                }
                // Reading ElementName also writes the trimmed name into the binding's
                // FallbackValue when it is an IValueContainer.
                var observed = Binding?.FallbackValue as IValueContainer;
                if (observed != null)
                    observed.Data = variableName;
                    
                return variableName;
            }
        }

        public string VariableType
        {
            get
            {
                string variableName = Binding?.ElementName;
                if (variableName != null)
                {
                    // Cuts at the first dot instead: "Tank.Level.Value" gives "Tank", which is
                    // then looked up by name.
                    int index = variableName.IndexOf(".", StringComparison.OrdinalIgnoreCase);
                    if (index > 0)
                    {
                        variableName = variableName.Substring(0, index);//remove the .value
                    }
                }

                var observed = _targetService?.VariableService?.FindByName(variableName);

                // Null when there is no binding, no variable service, or no variable of that name.
                return observed?.DataType;
            }
        }
        #endregion Properties

        #region Overrided Methods

        public override IEnumerable GetErrors( string propertyName )
        {
            // Both names report errors under the property's full name; any other name returns
            // null.
            if( propertyName == "ElementName"|| propertyName== "Data" )
            {
                string fullName = Property.GetFullName();
                return ( TargetObject as INotifyDataErrorInfo )?.GetErrors( fullName );
            }
            return null;
        }

        public override void ValueUpdate( AutoCompleteArgs args )
        {
            if( BindingHelper.IsArrayIndirect( args.Text ) )
            {
                if( ArrayIndirectHelper.IsIndirectVariableSupported( TargetObject ) )
                {
                    UpdateValue( args );
                }
                else
                {
                    //Revert changed value
                    args.IsReverted = true;
                    args.OldValue = ElementName;
                }
            }
            else
            {
                UpdateValue( args );
            }
        }

        protected override void HandleErrorChanged( DataErrorsChangedEventArgs e )
        {
            // Data-bound properties raise ElementName and Data; others raise only Data.
            if( IsDataBound )
            {
                OnPropertyChanged( "ElementName" );
                OnPropertyChanged( "Data" );
            }
            else
            {
                OnPropertyChanged( "Data" );
            }
        }

        protected override void OnPropertyChanged( object sender , PropertyChangedEventArgs e )
        {
            base.OnPropertyChanged( sender , e );
            OnConditionDeterminerValueModified();
        }
        #endregion Overrided Methods

        #region Private Methods

        private void UpdateValue( AutoCompleteArgs args )
        {
            // For variable bindings, a text that names an existing variable gets ".Value"
            // appended, so "Tank" becomes "Tank.Value", the form ElementName trims back; unknown
            // names pass unchanged.
            if( Binding.Type.Equals( "Variable" ) )
            {
                IVariable variable = _targetService?.VariableService?.FindByName( args.Text );
                if( variable !=null)
                {
                    args.Text += ".Value";
                }
            }
            base.ValueUpdate( args );
        }

        #endregion Private Methods
    }
}
