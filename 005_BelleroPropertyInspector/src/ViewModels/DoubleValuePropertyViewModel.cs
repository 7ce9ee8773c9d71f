using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// This is viewmodel class used for double property.
    /// </summary>
    public class DoubleValuePropertyViewModel : PropertyViewModel
    {
        #region Data Members
        /// <summary>
        /// "F0" means no decimals are shown. While it is active, every assigned value is floored.
        /// </summary>
        private string _doubleFormatString = "F0";
        #endregion

        #region Constructors
        /// <summary>The constructor which accepts IProperty param.</summary>
        /// <param name="property">IProperty to be represented by this ViewModel.</param>
        /// <param name="undoGroup">UndoRedoGroup for the overall operation.</param>
        /// <param name="graphicObj">IPropertyObject for finding the default font family when font family is assigned for the first time to a property object.</param>
        /// <param name="focusManager">Screen focus manager.</param>
        /// <param name="factoryAggregator">factoryAggregator to get new factories.</param>
        /// <param name="targetService"> Target Service</param>
        /// <param name="propertyMarkerContainer">Property Marker</param>
        /// <param name="unityContainer">IUnityContainer</param>
        ///         
        public DoubleValuePropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }
        #endregion

        #region Public Property

        /// <summary>Gets or sets the data as Number.</summary>
        public override object Data
        {
            get
            {
                return base.Data;
            }
            set
            {
                // Math.Floor rounds toward negative infinity, for example 2.7 becomes 2 and -2.3
                // becomes -3. The cast requires the boxed value to be an actual double; any other
                // boxed type throws InvalidCastException.
                if (_doubleFormatString == "F0" && value != null)
                    value = Math.Floor((double)value);
                base.Data = value;
            }
        }

        /// <summary>
        /// Gets or sets the DoubleFormatString
        /// </summary>
        public string DoubleFormatString
        {
            get
            {
                return _doubleFormatString;
            }

            set
            {
                SetProperty(ref _doubleFormatString, value);
                // Switching back to "F0" immediately floors the existing value through the Data
                // setter, so a new undoable change can be produced. Switching to another format
                // leaves the value as it is.
                if (_doubleFormatString == "F0" && Data != null)
                    Data = Math.Floor((double)Data);
            }
        }
        #endregion
    }
}
