/*
 * Binds a target property to an alarm group and to a property of that group, keeping the reference
 * in the SourceValue dictionary under "Name", "Expression" and "Property". An Expression of -1
 * means the group is found by name, and any other number is matched against a group's ModelId.
 * Synchronize resolves the group first, then the property on it, then runs the undefined check,
 * since each step reads the result of the one before. GetSaveDictionary swaps an id reference for
 * the group's name with Expression -1, so a reload resolves by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    [Serializable]
    internal sealed class AlarmGroupBindingSource : AlarmBindingSource, IAlarmGroupBindingSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmGroupBindingSource"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="alarmType">Type of the alarm.</param>
        public AlarmGroupBindingSource(IDictionary<string, object> data, AlarmBindObjectType alarmType)
            : base(alarmType)
        {
            // A null definition becomes an empty dictionary, which SynchronizeSourceObject leaves
            // alone because it only acts on a non-empty SourceValue.
            SetSourceValue(data ?? new Dictionary<string, object>(), false);
        }

        /// <summary>
        /// Gets name of alarm group binding source.
        /// </summary>
        public override string ElementName
        {
            get
            {
                if (this.SourceObject != null && this.SourceProperty != null)
                {
                    // Resolved case, for example group "Main" and property "Count" give
                    // "Main.Count".
                    return FormattableString.Invariant($"{this.SourceObject.Name}.{this.SourceProperty.FullNameOf()}");
                }

                var propertyName = string.Empty;

                // The stored property name is used only when "Property" holds a Dictionary<string,
                // object>. For example, Name "Main" with that property name "Count" gives
                // "[undefined]Main.Count", and with no "Property" key it gives "[undefined]Main.".
                if (this.SourceValue.ContainsKey("Property") && this.SourceValue["Property"] is Dictionary<string, object> sourceProperty)
                {
                    propertyName = sourceProperty["Name"].ToString();
                }

                // ReSharper disable once UseFormatSpecifierInFormatString
                return $"[undefined]{this.SourceValue["Name"]}.{(this.SourceValue.ContainsKey("Property") ? propertyName : string.Empty)}";
            }
        }

        /// <inheritdoc />
        public override IBindingSource Clone()
        {
            // The copy is built from the save form, so a group referenced by id is copied as its
            // name with Expression -1.
            return new AlarmGroupBindingSource(this.GetSaveDictionary(), AlarmBindType);
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var dict = SourceValue.ToDictionary();
            // Only a parsable id other than -1 is converted. For example, Expression "7" looks up
            // group 7 and stores its name, or null if no group has that id, and Expression becomes
            // -1.
            if (this.SourceValue.ContainsKey("Expression") && int.TryParse(this.SourceValue["Expression"].ToString(), out int id) && id != -1)
            {
                var groupRecord = BindingSource.TargetService.AlarmService.FindGroupById(id);
                dict["Name"] = groupRecord?.Name;
                dict["Expression"] = -1;
            }

            // An existing type entry is kept as it is.
            if (!dict.ContainsKey("AlarmBindObjectType"))
            {
                dict.Add("AlarmBindObjectType", AlarmBindObjectType.AlarmGroup.ToString());
            }

            return dict;
        }

        /// <inheritdoc />
        public override void Synchronize()
        {
            this.SynchronizeSourceObject();
            this.SourceProperty = BindingHelper.GetSourceProperty(this.SourceValue, this.SourceObject, this.SourceProperty);
            this.UndefinedValidation(this.SourceObject, this.SourceProperty);
        }

        /// <summary>
        /// Synchronize source object.
        /// </summary>
        /// <returns>Synchronized source object.</returns>
        public IPropertyObject SynchronizeSourceObject()
        {
            var expression = 0;
            IAlarmGroup alarmGroup = null;
            if (this.SourceValue != null && this.SourceValue.Count > 0)
            {
                if (this.SourceValue.ContainsKey("Expression"))
                {
                    // A non-numeric Expression leaves the value at 0, so the lookup below runs by
                    // ModelId 0.
                    int.TryParse(this.SourceValue["Expression"].ToString(), out expression);
                }

                // The name path writes the found GroupId back as Expression, so the next
                // synchronization takes the id path.
                if (expression == -1)
                {
                    alarmGroup = BindingSource.TargetService?.AlarmService?.AlarmGroups.FirstOrDefault(x => x.Name == this.SourceValue["Name"].ToString());
                    if (alarmGroup != null)
                    {
                        var sourceContents = this.SourceValue.ToDictionary();
                        sourceContents["Expression"] = alarmGroup.GroupId;
                        this.SetSourceValue(sourceContents);
                    }
                }
                else
                {
                    // If TargetService or AlarmService is null, the group stays null.
                    alarmGroup = BindingSource.TargetService?.AlarmService?.AlarmGroups.FirstOrDefault(x => x.ModelId == expression);
                }

                // An unresolved group clears both the object and the property. An empty
                // SourceValue changes neither.
                if (alarmGroup == null)
                {
                    this.SourceObject = null;
                    this.SourceProperty = null;
                }
                else
                {
                    this.SourceObject = alarmGroup;
                }
            }

            return this.SourceObject;
        }
    }
}
