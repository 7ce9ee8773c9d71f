/*
 * Records a change to a property's binding selection as an undoable command. The constructor
 * captures the source data of the old and new values as dictionaries and builds a localized
 * description. Redo applies the new dictionary and Undo applies the old one. Both go through
 * UpdateSource, which clones the property's current binding, gives it the current source, writes
 * the dictionary into that source and assigns the clone back as the property value.
 */
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.Infrastructure;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.PropertyInspector.Views.SelectorLibrary.Controls.ViewModel;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.UndoRedo
{
    /// <summary>
    /// 用來封裝所有屬性選取值的變更。
    /// </summary>
    public class AlarmGroupSelectionCommand : UndoableCommand
    {
        /// <summary>
        /// Property whose Value is replaced on every undo and redo.
        /// </summary>
        private IProperty _property;

        private IPropertyValue _oldValue;

        private IPropertyValue _newValue;

        /// <summary>
        /// Null when the old value is not a binding, which makes Undo do nothing.
        /// </summary>
        private IDictionary<string, object> _oldSourceData;

        /// <summary>
        /// Null when the new value is not a binding, which makes Redo do nothing.
        /// </summary>
        private IDictionary<string, object> _newSourceData;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmGroupSelectionCommand"/> class.
        /// </summary>
        /// <param name="property">選取值變更的屬性</param>
        /// <param name="oldValue">變更前選取的屬性值</param>
        /// <param name="newValue">變更後選取的屬性值</param>
        /// <param name="propertyDisplayName">屬性的顯示名稱。預設使用 <paramref name="property"/> 的名稱</param>
        public AlarmGroupSelectionCommand(IProperty property, IPropertyValue oldValue, IPropertyValue newValue, string propertyDisplayName = null)
        {
            this._property = property;
            this._oldValue = oldValue;
            this._newValue = newValue;
            // Captured once here, so undo and redo replay these dictionaries instead of reading
            // the old and new values again.
            this._oldSourceData = this.TakeBindingSourceData(oldValue);
            this._newSourceData = this.TakeBindingSourceData(newValue);

            string format = LocExtension.GetLocalizedValue<string>($"{Constants.Localization.PropertyInspectorLocalizationAssembly}{nameof(StringResources.SELECTION_CHANGED)}");
            // Falls back to an English format when the localized resource is missing or empty, so
            // the description always has a format.
            if (string.IsNullOrEmpty(format))
            {
                format = "{0} Selection Changed";
            }

            // The display name takes precedence over the property name; for example, with the
            // fallback format and a property named Alarm, the description is "Alarm Selection
            // Changed".
            base.Description = string.Format(CultureInfo.InvariantCulture, format, propertyDisplayName ?? this._property.Name);
        }

        /// <summary>
        /// 重作變更
        /// </summary>
        protected override void ConcreteRedo()
        {
            this.UpdateSource(this._newSourceData);
        }

        /// <summary>
        /// 還原變更
        /// </summary>
        protected override void ConcreteUndo()
        {
            this.UpdateSource(this._oldSourceData);
        }

        private IDictionary<string, object> TakeBindingSourceData(IPropertyValue value)
        {
            IDictionary<string, object> sourceData = null;

            // Values that are not bindings yield null, which UpdateSource treats as nothing to
            // apply.
            if (value is IBinding binding)
            {
                sourceData = binding.Source.SourceValue.ToDictionary();
            }

            return sourceData;
        }

        private void UpdateSource(IDictionary<string, object> sourceData)
        {
            // Returns without changes when there is no captured data or the property no longer
            // holds a binding.
            if (sourceData == null || !(this._property.Value is IBinding))
            {
                return;
            }

            // The clone is assigned instead of mutating the current binding, so the property
            // receives a new instance; the clone still shares the current Source object, which
            // then receives the captured data.
            if (this._property.Value is IBinding value && this._property.Value.Clone() is IBinding binding)
            {
                //更新物件
                binding.Source = value.Source;
                binding.Source.SetSourceValue(sourceData);

                //指定Value
                this._property.Value = binding;
            }
        }
    }
}
