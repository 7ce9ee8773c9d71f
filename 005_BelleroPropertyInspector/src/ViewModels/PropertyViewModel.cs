/*
 * Provides the general edit path for a property shown in the inspector. Writing Data turns the old
 * and new raw values into property values and stores the new one. It then records an undo step,
 * pushes the value to the graphic object, and raises a modified notification named after the
 * parent when there is one. A flag that stays set for the whole write lets OnPropertyChanged tell
 * inspector edits from outside changes, so only outside changes trigger the condition-determiner
 * update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.PropertyInspector.Defines;
using Bellero.Utilities;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Helpers;

using PropertyExtensions = Bellero.DomainLayer.Helpers.Extensions.PropertyExtensions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class PropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// This is true only while the Data setter is running, so derived classes can read it to
        /// skip work caused by their own write.
        /// </summary>
        protected bool isDataChangedFromPropertyInspector;

        #region Locals

        #endregion

        #region Constructor
        public PropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
                                    IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        public PropertyViewModel(IProperty property, ITargetService targetService) : base(property, targetService)
        {
        }
        #endregion

        #region Abstract Properties Overrides

        public override object Data
        {
            get { return (Property.Value as IValueContainer)?.Data; }
            set
            {
                if (!Equals(Data, value))
                {
                    isDataChangedFromPropertyInspector = true;

                    bool isNullable = IsNullableProperty();

                    // Clearing a value is allowed only for nullable properties. Otherwise the null
                    // is dropped and the flag is reset before returning.
                    if (value == null && !isNullable)
                    {
                        isDataChangedFromPropertyInspector = false;
                        return;
                    }

                    // The old value is built from the current Data before UpdatePropertyAndValue
                    // replaces it, so undo gets the value as it was.
                    IPropertyValue oldValue = PropertyHelper.GetPropertyValue(Data, Type, null, isNullable);
                    IPropertyValue newValue = PropertyHelper.GetPropertyValue(value, Type, null, isNullable);

                    UpdatePropertyAndValue(newValue);

                    IsValueChangedFromPropertyInspector = true;
                    UndoRedo(oldValue, newValue);

                    GraphicObject.SetPropertyValue(Property, newValue);

                    // A child property reports itself under its parent's name with a "P_" prefix
                    // and is marked checked. For example, a property under "Font" raises "P_Font".
                    if (Property.Parent != null)
                    {
                        string propertyName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }

                    isDataChangedFromPropertyInspector = false;
                }
            }
        }
       
        /// <summary>
        /// Only top-level properties named exactly "Width" or "Height" are nullable; the same names
        /// under a parent are not.
        /// </summary>
        protected bool IsNullableProperty() => (Property.Parent == null && (Property.Name == "Width" || Property.Name == "Height"));

        /// <summary>
        /// A new two-item list of the enum names is built on every read.
        /// </summary>
        public IList<string> Vertical => new List<string> { FontVerticalEnum.Horizontal.ToString(), FontVerticalEnum.Vertical.ToString() };

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged(() => Data);

            // If a change arrives while the Data setter is still running, the flag is set and the
            // condition-determiner update is skipped.
            if (!isDataChangedFromPropertyInspector)
            {
                OnConditionDeterminerValueModified();
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }
}
