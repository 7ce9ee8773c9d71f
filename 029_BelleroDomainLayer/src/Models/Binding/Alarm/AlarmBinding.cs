/*
 * Represents a binding whose source is alarm-related data, built from a saved dictionary and
 * written back to one. The constructor reads the alarm object type and asks a temporary
 * AlarmBindingSource to build the matching concrete source. It then reads the mode and the
 * fallback value, and GetSaveDictionary writes the same keys back. Clone rebuilds from the
 * original dictionary. Data exposes the fallback value's contents and accepts only int values,
 * while Synchronize checks the source against the target property and reports type mismatches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Events;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    [Serializable]
    sealed class AlarmBinding : Models.Binding.Binding, IAlarmBinding
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public override string Type { get; } = "Alarm";
        /// <summary>
        /// Every instance shares the one static, empty list declared below.
        /// </summary>
        public IEnumerable<IProperty> Children { get; } = children;
        public string ElementName => Source.ElementName;
        public object Data
        {
            get => FallbackData;
            set
            {
                // Values that are not int are ignored without notice; e.g. setting 5 stores
                // IntValue(5), while "5" or 5L leaves FallbackValue unchanged.
                if (value is int)
                {
                    IntValue newValue = new IntValue((int)value);
                    IPropertyValue oldValue = FallbackValue;

                    // No event is raised when the new value equals the old one, as judged by
                    // Equals on the two value objects.
                    if (!Equals(oldValue, newValue))
                    {
                        FallbackValue = newValue;
                        // The event reports "Value", not "Data".
                        OnPropertyChanged("Value", oldValue, newValue);
                    }
                }
            }
        }

        private void OnPropertyChanged(string name, object oldValue = null, object newValue = null)
        {
            if (PropertyChanged != null)
            {
                // With no old value, e.g. the first assignment while FallbackValue is null,
                // listeners get plain PropertyChangedEventArgs without old or new values.
                if (oldValue != null)
                {
                    PropertyChanged(this, new PropertyChangedWithValueEventArgs(name, oldValue, newValue, false));
                }
                else
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        public AlarmBindObjectType AlarmBindObjectTypeData { get; set; }
        /// <summary>
        /// Null when FallbackValue is null or is not an IValueContainer.
        /// </summary>
        private object FallbackData => ((FallbackValue as IValueContainer)?.Data) ?? null;

        private static readonly IList<IProperty> children = new List<IProperty>();

        public AlarmBinding(IDictionary<string, object> data)
        {
            DataSource = data;

            //control binding source
            data.TryGetValue("Source", out IDictionary<string, object> sourceData);

            AlarmBindObjectType alarmBindObjType;
            // The type is looked up first in the Source sub-dictionary, then at the top level, and
            // defaults to Alarm when neither has it.
            if (sourceData.ContainsKey("AlarmBindObjectType"))
            {
                Enum.TryParse(sourceData["AlarmBindObjectType"].ToString(), true, out alarmBindObjType);
            }

            else if (data.ContainsKey("AlarmBindObjectType"))
            {
                Enum.TryParse(data["AlarmBindObjectType"].ToString(), true, out alarmBindObjType);
            }
            else
            {
                alarmBindObjType = AlarmBindObjectType.Alarm;
            }
            AlarmBindObjectTypeData = alarmBindObjType;

            //Source is one of the AlarmBindingSources 
            AlarmBindingSource alarmBindSource = new AlarmBindingSource(alarmBindObjType);
            // The temporary AlarmBindingSource serves only as a factory: its AlarmBindType picks
            // which concrete source class is built from sourceData.
            Source = alarmBindSource.GetBindingSource(sourceData);

            data.TryGetValue("Mode", out string mode);
            // Only the exact text "TwoWay" selects two-way binding; a missing or different value,
            // e.g. "twoway", gives OneWay.
            Mode = mode == BindingMode.TwoWay.ToString() ? BindingMode.TwoWay : BindingMode.OneWay;

            data.TryGetValue("FallbackValue", out IPropertyValue fallbackValue);
            FallbackValue = fallbackValue;
        }

        public IPropertyValue Clone()
        {
            // The clone is rebuilt from the same source dictionary, so it re-parses type, source,
            // mode and fallback value before CloneProperties copies the rest.
            IBinding clone = new AlarmBinding(DataSource);
            CloneProperties(ref clone);
            return clone;
        }

        /// <summary>
        /// The binding is nested under "Value" with Type "Binding". The fallback is saved as its
        /// raw data rather than the value object, and enums are saved by name.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary() => new Dictionary<string, object>
        {
            ["Value"] = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = Type,
                ["Source"] = (Source as IDictionarySerializer)?.GetSaveDictionary(),
                ["FallbackValue"] = (FallbackValue as IValueContainer)?.Data,
                ["Mode"] = Mode.ToString(),
                ["Converter"] = (ConverterSource as IDictionarySerializer)?.GetSaveDictionary(),
                ["AlarmBindObjectType"] = AlarmBindObjectTypeData.ToString(),
            }
        };

        public override void Synchronize()
        {
            //fallback value, no target
            if (TargetProperty == null)
            {
                return;
            }

            IAllAlarmsBindingSource allAlarmsBinding = Source as IAllAlarmsBindingSource;
            bool alarmPropertyValid = false;

            if (allAlarmsBinding != null)
            {
                alarmPropertyValid = allAlarmsBinding.IsAlarmPropertyValid();
            }

            AlarmBindingSource ctrlAlarmBindingSource = Source as AlarmBindingSource;
            Source?.Synchronize();

            // Checking continues when a source object and property are both set, or when an
            // all-alarms source reports a valid property. A true result from
            // OnValidateTextBoxTextProperty ends it early.
            if ((ctrlAlarmBindingSource?.SourceObject != null && ctrlAlarmBindingSource?.SourceProperty != null ) || alarmPropertyValid)
            {
                if (OnValidateTextBoxTextProperty())
                    return;

                if (ctrlAlarmBindingSource != null)
                {
                    if (!ValidatePropertyBindableProperty(TargetProperty, ctrlAlarmBindingSource.SourceProperty, Mode, allAlarmsBinding?.GetPropertyName() ?? string.Empty))
                    {
                        // For a valid all-alarms property the source type is taken as int;
                        // otherwise it comes from the mapper.
                        string sourcePropType = alarmPropertyValid? "int": BindingMapper.GetPropertyType(ctrlAlarmBindingSource.SourceProperty, TargetService);
                        string targetPropType = BindingMapper.GetPropertyType(TargetProperty, TargetService);

                        bool converterMismatch;
                        // If the converter causes a mismatch, no further check is done. Otherwise
                        // the converter's output type, when one is given, replaces the source type
                        // before the final comparison.
                        string newSourceType = CheckConverterMismatch(sourcePropType, targetPropType, out converterMismatch);
                        if (converterMismatch == false)
                        {
                            if (newSourceType != null)
                            {
                                sourcePropType = newSourceType;
                            }

                            ValidatePropertyMismatch(sourcePropType, targetPropType);
                        }
                    }
                }
            }
        }
    }
}
