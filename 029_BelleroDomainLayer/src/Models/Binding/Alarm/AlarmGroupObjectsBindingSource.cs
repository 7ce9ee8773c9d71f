using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    /// <summary>
    /// Binds to a list of alarm groups kept under "Contents". Each entry resolves by ModelId, or by
    /// Name when its Expression is -1.
    /// </summary>
    [Serializable]
    internal sealed class AlarmGroupObjectsBindingSource : AlarmBindingSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmGroupObjectsBindingSource"/> class.
        /// </summary>
        /// <param name="data">Definition of binding source.</param>
        /// <param name="alarmType">Type of alarm binding.</param>
        public AlarmGroupObjectsBindingSource(IDictionary<string, object> data, AlarmBindObjectType alarmType)
            : base(alarmType)
        {
            this.SetSourceValue(data ?? new Dictionary<string, object>(), false);
        }

        /// <inheritdoc />
        public override IBindingSource Clone()
        {
            return new AlarmGroupObjectsBindingSource(this.GetSaveDictionary(), AlarmBindType);
        }

        /// <inheritdoc />
        public override void Synchronize()
        {
            // This type only checks that its entries can be resolved; it does not keep a single
            // SourceObject.
            this.UndefinedValidation();
        }

        /// <summary>
        /// Synchronize source object.
        /// </summary>
        /// <param name="content">Content.</param>
        /// <returns>Synchronized source object.</returns>
        private IPropertyObject SynchronizeSourceObject(IDictionary<string, object> content)
        {
            var expression = 0;
            IAlarmGroup alarmGroup;

            // A missing Expression leaves the value at 0, which falls through to a lookup by
            // ModelId 0.
            if (content.ContainsKey("Expression"))
            {
                int.TryParse(content["Expression"].ToString(), out expression);
            }

            if (expression == -1)
            {
                alarmGroup = BindingSource.TargetService?.AlarmService?.AlarmGroups.FirstOrDefault(x => x.Name == content["Name"].ToString());
            }
            else
            {
                // The parsed value is used here, so a non-numeric Expression is treated as 0.
                alarmGroup = BindingSource.TargetService?.AlarmService?.AlarmGroups.FirstOrDefault(x => x.ModelId == expression);
            }

            return alarmGroup;
        }

        /// <summary>
        /// Synchronize <see cref="GraphicObjectProperty" /> to not found property with source value.
        /// </summary>
        private void UndefinedValidation()
        {
            // Without a target property there is nothing to attach an error to.
            if (this.TargetProperty == null || this.SourceValue == null)
            {
                return;
            }

            var levelError = ErrorLevels.None;
            var sources = (this.SourceValue["Contents"] as IList<object>).OfType<IDictionary<string, object>>();
            // The level is Error when any entry fails to resolve and None otherwise, which clears
            // an earlier error.
            if (sources.Any(x => this.SynchronizeSourceObject(x) == null))
            {
                levelError = ErrorLevels.Error;
            }

            (this.TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(levelError, "ERROR_MESSAGE_UNDEFINED", this.TargetProperty.Name));
        }

        /// <inheritdoc />
        public override IDictionary<string, object> GetSaveDictionary()
        {
            IDictionary<string, object> dict = base.GetSaveDictionary();
            if (!dict.ContainsKey("AlarmBindObjectType"))
            {
                dict.Add("AlarmBindObjectType", AlarmBindObjectType.AlarmGroupObjects.ToString());
            }

            return dict;
        }
    }
}
