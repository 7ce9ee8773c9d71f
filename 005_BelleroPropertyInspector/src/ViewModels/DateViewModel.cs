/*
 * Shows a date property in the inspector, reading the stored value either as a date string or as
 * an unsigned number, and writing edits back through the undo machinery. The Data getter tries
 * ConvertDateFormat on the text of the stored value first and falls back to a numeric conversion.
 * The setter compares against that getter, records undo state and raises a dirty mark. Reset and
 * changes to the InitialValue property both lead to Data notifications, so bound views re-read the
 * date.
 */
namespace Bellero.PropertyInspector.ViewModels
{
    #region Usings
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq.Expressions;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    #endregion

    public class DateViewModel : AbstractPropertyViewModel
    {

        #region Constructors

        public DateViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public override object Data
        {
            get
            {
                // A property whose value is not an IValueContainer yields DateTime.MinValue. This
                // is the same value ConvertDateFormat returns when a parse fails.
                IValueContainer propertyValues = this.Property.Value as IValueContainer;
                if (propertyValues == null) return DateTime.MinValue;
                DateTime dateFormat = ConvertDateFormat(propertyValues.Data.ToString());
                // MinValue here means neither string parse succeeded. The stored data is then
                // converted with invariant culture to an unsigned 32-bit number and handed to
                // UnixTime.FromUnixUtcTime.
                if (dateFormat != DateTime.MinValue) return dateFormat;
                return UnixTime.FromUnixUtcTime(Convert.ToUInt32(propertyValues.Data, CultureInfo.InvariantCulture));
            }
            set
            {
                // The new value is compared against the getter's result, so assigning the date
                // already shown does nothing: no undo entry and no dirty mark.
                if (!Equals(this.Data, value))
                {
                    // Both sides are turned into property values of this.Type before anything is
                    // written, so oldValue captures the current data.
                    var oldValue = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(this.Data, this.Type);
                    var newValue = Bellero.DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(value, this.Type);
                    if (this.UndoGroup != null)
                    {
                        // With an UpdateUndoStack callback, the value is written first and the
                        // callback gets the old and new values. Otherwise only a
                        // CommonUpdatePropertyCommand carrying both values is pushed, and this
                        // branch does not assign Property.Value itself.
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            this.Property.Value = newValue;
                            this.FocusManager.UpdateUndoStack.Invoke(this.GraphicObject, this.Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var command = new CommonUpdatePropertyCommand(this.GraphicObject, this.Property, this.Property.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), this.FocusManager);
                            this.UndoGroup.Push(command);
                        }
                    }
                    else
                        this.Property.Value = newValue;

                    // A child property marks its parent as dirty: a parent named Font raises
                    // "P_Font" and sets IsChecked. A top-level property clears IsChecked and
                    // raises its own name.
                    if (this.Property.Parent != null)
                    {
                        var dirtyMarkPropertyName = "P_" + this.Property.Parent.Name;
                        this.OnPropertyModified(new PropertyChangedEventArgs(dirtyMarkPropertyName));
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                    }
                }
            }

        }
        #endregion

        #region Protected Methods

        public override void Reset()
        {
            // Goes through the Data setter, so resetting to the current local time is recorded for
            // undo like any other edit.
            this.Data = DateTime.Now;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                var Prop = sender as IProperty;
                if (Prop != null)
                {
                    // Only changes from a property named InitialValue reach the base handler; all
                    // other notifications are dropped. The extra Data notification makes bound
                    // views re-read the converted date.
                    if (Prop.Name == "InitialValue")
                    {
                        base.OnPropertyChanged(sender, e);
                        base.OnPropertyChanged(() => this.Data);
                    }
                }
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Converts the date based on image/symbol format
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        DateTime ConvertDateFormat(string date)
        {
            DateTime dateTime;
            // With a null provider the current culture applies, and the slash in the pattern
            // stands for that culture's date separator.
            if (DateTime.TryParseExact(date, "MM/dd/yyyy", null, DateTimeStyles.None, out dateTime))
                return dateTime;
            // If both parses fail, TryParse leaves dateTime at DateTime.MinValue, which the Data
            // getter takes as the signal to try the numeric form.
            DateTime.TryParse(date, out dateTime);
            return dateTime;
        }
        #endregion
    }
}
