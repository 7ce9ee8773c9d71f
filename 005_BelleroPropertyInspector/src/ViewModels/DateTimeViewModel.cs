/*
 * Property inspector view model for date and time values. Data reads the value container's raw
 * data. Setting Data converts the old and new values through PropertyHelper, updates the view
 * model and the graphic object, records undo and raises a modification notice. While that setter
 * runs, a protected flag suppresses the condition-determiner notice that OnPropertyChanged raises
 * for outside changes. Reset picks a zero or current value based on the data type of the variable
 * that has the graphic object's name.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.ComponentModel;

namespace Bellero.PropertyInspector.ViewModels
{
    public class DateTimeViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// True while the Data setter runs. OnPropertyChanged checks it to tell this view model's
        /// own edits from outside ones.
        /// </summary>
        protected bool isDataChangedFromPropertyInspector;

        public DateTimeViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        /// <summary>
        /// Constructor taking only the property and the target service. The other services are not
        /// passed to the base.
        /// </summary>
        public DateTimeViewModel(IProperty property, ITargetService targetService) : base(property, targetService)
        {
        }

        #region public methods
        public override object Data
        {
            get
            {
                var dateTime = Property.Value as IValueContainer;
                if (dateTime != null)
                    return dateTime.Data;

                return null;
            }
            set
            {
                if (!Equals(Data, value))
                {
                    isDataChangedFromPropertyInspector = true;
                    // Nullability is decided once and applied to both conversions, so the old and
                    // new values convert the same way.
                    var isNullable = IsNullableProperty();
                    // oldValue is converted before UpdatePropertyAndValue, so it reflects the
                    // value being replaced, which the undo step needs.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, nullable: isNullable);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, nullable: isNullable);

                    UpdatePropertyAndValue(newValue);
                    IsValueChangedFromPropertyInspector = true;
                    GraphicObject.SetPropertyValue(Property, newValue);

                    if (UndoGroup != null)
                    {
                        // A focus manager with an UpdateUndoStack delegate records the change
                        // itself. Otherwise a CommonUpdatePropertyCommand is pushed. Without an
                        // undo group, nothing is recorded.
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            FocusManager.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            UndoGroup.Push(new CommonUpdatePropertyCommand(
                                GraphicObject,
                                Property,
                                Property?.GetFullName(),
                                UndoRedoHelper.GetValueData(oldValue),
                                UndoRedoHelper.GetValueData(newValue),
                                FocusManager));
                        }
                    }
                    if (Property == null)
                        return;
                    Property.Value = newValue;
                    if (Property.Parent != null)
                    {
                        // A nested property announces its parent with a P_ prefix and sets
                        // IsChecked. A top-level one announces its own name and clears IsChecked.
                        var containerName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(containerName));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }

                    // Cleared so that later outside changes reach
                    // OnConditionDeterminerValueModified again.
                    isDataChangedFromPropertyInspector = false;
                }
            }
        }

        protected bool IsNullableProperty()
        {
            // Example: a top-level Width is nullable. A Width inside a parent structure, or a
            // top-level Left, is not.
            return Property.Parent == null && (Property.Name == "Width" || Property.Name == "Height");
        }

        public override void Reset()
        {
            // A null type, which occurs when no variable has the graphic object's name, matches no
            // case and leaves the value unchanged. The same holds for any other type name.
            var toResetType = GetVariableType();
            switch (toResetType)
            {
                case "TIME":
                    {
                        // Each zero is formatted with D or D2, which gives the string 0 00:00:00
                        // for TIME.
                        Value = PropertyHelper.GetPropertyValue(FormattableString.Invariant($"{0:D} {0:D2}:{0:D2}:{0:D2}"), Type);
                        break;
                    }
                case "TIME_OF_DAY":
                    {
                        // TIME_OF_DAY resets to 00:00:00.
                        Value = PropertyHelper.GetPropertyValue(FormattableString.Invariant($"{0:D2}:{0:D2}:{0:D2}"), Type);
                        break;
                    }
                case "DATE_AND_TIME":
                    {
                        // DATE_AND_TIME resets to the current local time rather than to a zero
                        // value.
                        Value = PropertyHelper.GetPropertyValue(DateTime.Now, Type);
                        break;
                    }
            }
        }
        #endregion

        #region protected methods
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged(() => Data);

            // Edits made through Data skip the condition-determiner notice, while changes arriving
            // from elsewhere raise it.
            if (!isDataChangedFromPropertyInspector)
            {
                OnConditionDeterminerValueModified();
            }
        }
        #endregion

        #region private methods
        private string GetVariableType()
        {
            return UnityContainer.Resolve<IVariableService>()
                .FindByName(GraphicObject.Name)?
                .DataType;
        }
        #endregion
    }
}
