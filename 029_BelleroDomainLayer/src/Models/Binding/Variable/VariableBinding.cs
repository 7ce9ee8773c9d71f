/*
 * Binds a target property to a variable, built from a dictionary with "Source", "Mode" and
 * "FallbackValue" entries. The constructor picks a direct or indirect source and subscribes weakly
 * to its SourceUpdated event, which is forwarded through OnSourceUpdated. Synchronize resolves the
 * target's type and synchronizes the source. If the source fails the bindability check, it runs a
 * chain of type checks that add Error or Warning "ERROR_MESSAGE_TYPE_MISMATCH" entries to the
 * target property, with separate rules for bool alarms, logging trigger variables, level alarms,
 * trend graphs and language tables. Data exposes the fallback value's contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    [Serializable]
    internal sealed class VariableBinding : Binding, IBinding
    {
        /// <summary>
        /// This one list is shared by every instance, so each binding reports the same empty
        /// Children.
        /// </summary>
        private static readonly IList<IProperty> children = new List<IProperty>(); // force the Children property to be empty

        /// <summary>
        /// The dictionary is kept so Clone can build a new binding from the same entries. The
        /// reference is stored as given.
        /// </summary>
        private IDictionary<string, object> dataSource;

        public VariableBinding(IDictionary<string, object> data)
        {
            dataSource = data;

            // The presence of the "IsArrayIndirect" key alone selects the indirect source,
            // whatever value it holds.
            dataSource.TryGetValue("Source", out IDictionary<string, object> input);
            if (input.TryGetValue("IsArrayIndirect", out _))
            {
                VariableBindingSource = new VariableIndirectBindingSource(input);
            }
            else
            {
                VariableBindingSource = new VariableBindingSource(input);
            }

            Source = VariableBindingSource;
            // The subscription is weak so the source does not keep this binding alive. Dispose
            // removes it explicitly.
            WeakEventManager<IBindingSource, EventArgs>.AddHandler(Source, "SourceUpdated",
                VariableBindingSourceUpdated);
            data.TryGetValue("Mode", out string mode);
            // Only the exact text "OneWay" gives OneWay. Any other value, including a missing
            // entry, gives TwoWay.
            Mode = BindingMode.OneWay.ToString() == mode ? BindingMode.OneWay : BindingMode.TwoWay;

            data.TryGetValue("FallbackValue", out IPropertyValue fallbackValue);
            FallbackValue = fallbackValue;
        }


        public IEnumerable<IProperty> Children { get; } = children;

        public bool IsBindingValue { get; } = true;

        public override string Type { get; } = "Variable";

        public string ElementName => Source?.ElementName;

        [field: NonSerialized] 
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The getter returns the Data of FallbackValue when that is an IValueContainer, otherwise
        /// null. The setter accepts only int values and ignores others. It raises "Value" only when
        /// the new IntValue is not Equal to the old fallback.
        /// </summary>
        public object Data
        {
            get => FallbackData;

            set
            {
                if (value is int data)
                {
                    var newValue = new IntValue(data);
                    var oldValue = FallbackValue;
                    if (!Equals(oldValue, newValue))
                    {
                        FallbackValue = newValue;
                        OnPropertyChanged("Value", oldValue, newValue);
                    }
                }
            }
        }


        /// <summary>
        /// When oldValue is non-null, the event args carry both values. When it is null, for
        /// example on the first set with no fallback, plain PropertyChangedEventArgs are raised.
        /// </summary>
        private void OnPropertyChanged(string name, object oldValue = null, object newValue = null)
        {
            if (PropertyChanged != null)
            {
                if (oldValue != null)
                {
                    PropertyChanged(this,
                        new PropertyChangedWithValueEventArgs(name, oldValue, newValue, false));
                }
                else
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        private object FallbackData => (FallbackValue as IValueContainer)?.Data ?? null;


        public IVariableBindingSource VariableBindingSource { get; private set; }

        /// <summary>
        /// The clone re-reads Mode, Source and FallbackValue from the shared dictionary.
        /// CloneProperties then copies the base state, and the target property is set last, with
        /// false passed as the flag.
        /// </summary>
        public IPropertyValue Clone()
        {
            IBinding binding = new VariableBinding(dataSource);
            CloneProperties(ref binding);
            binding.SetTargetProperty(TargetProperty, false);
            return binding;
        }

        /// <summary>
        /// The weak handler is removed before the source is disposed and VariableBindingSource is
        /// cleared.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (Source != null)
            {
                WeakEventManager<IBindingSource, EventArgs>.RemoveHandler(Source, "SourceUpdated",
                    VariableBindingSourceUpdated);
            }

            VariableBindingSource?.Dispose();
            VariableBindingSource = null;
        }

        /// <summary>
        /// The method returns early when the target type cannot be resolved or the source is not a
        /// variable source. An indirect source receives the converter source before
        /// Source.Synchronize runs. Type checks run only when the source object and property are
        /// set and ValidatePropertyBindableProperty fails.
        /// </summary>
        public override void Synchronize()
        {
            var targetType = BindingMapper.GetPropertyType(TargetProperty, TargetService);

            if (targetType == null)
            {
                return;
            }

            var variableSource = Source as IVariableBindingSource;

            if (variableSource == null)
            {
                return;
            }

            if (variableSource is VariableIndirectBindingSource indirectSource)
            {
                indirectSource.SetConverterSource(ConverterSource);
            }

            Source?.Synchronize();

            if (variableSource.SourceObject != null && variableSource.SourceProperty != null &&
                !ValidatePropertyBindableProperty(TargetProperty, variableSource.SourceProperty, Mode))
            {
                object variableType = null;
                // "Expression" holds the variable id, parsed invariantly; for example "42" looks
                // up variable 42.
                var variable=TargetService.VariableService.FindById(Convert.ToInt32(variableSource.SourceValue["Expression"], CultureInfo.InvariantCulture));
                // When the selected parent is an array or structure, the Error is final and no
                // further checks run.
                if (variable != null && IsShowErrorOnArrayOrStructureParentSelection(variable))
                {
                    ((TargetProperty as IBindableProperty)).AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                    return;
                }
                if (variableSource.SourceValue.ContainsKey("IsLanguageTable"))
                {
                    variableType = variableSource.SourceValue["IsLanguageTable"];
                }
                // A variable flagged as a language table may bind only to a target whose type is
                // "STRING", compared case-insensitively. Otherwise an Error is added.
                if (variableType != null && (bool)variableType)
                {
                    if (targetType.ToUpperInvariant() != "STRING")
                    {
                        (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));

                        return;
                    }
                }
                else
                {
                    // A true result from the text-box check ends validation without type checks.
                    if (OnValidateTextBoxTextProperty())
                    {
                        return;
                    }

                    ValidateVariableBindingType(targetType, variableSource);
                  }
            }
        }

        /// <summary>
        /// Checks run in a fixed order: bool alarm, logging-group "TriggerVariable", level alarm,
        /// then trend graph. Each of these handles the binding alone and returns. Otherwise,
        /// targets whose object is not an IConverterData get a Warning, and then the converter
        /// match is checked. On a mismatch, a non-empty converter output replaces the variable's
        /// type before ValidatePropertyMismatch runs, unless the property's mismatch errors are
        /// ignored.
        /// </summary>
        private void ValidateVariableBindingType(string targetType, IVariableBindingSource variableSource)
        {
            IVariable variable =
                TargetService.VariableService.FindById(
                    Convert.ToInt32(variableSource.SourceValue["Expression"], CultureInfo.InvariantCulture));
            if (variable != null)
            {
                var errorType = ErrorLevels.Error;
                var sourceType = variable.VariableType.ToString();
                var targetProperty = TargetProperty as IBindableProperty;

                if (targetProperty == null)
                {
                    return;
                }

                if (targetProperty.GetPropertyObject() is IBoolAlarm)
                {
                    ValidateBoolAlarm(variable);
                    return;
                }

                if (targetProperty.GetPropertyObject() is ILoggingGroup && TargetProperty.Name == "TriggerVariable")
                {
                    // A non-empty converter type replaces the variable's own type for the BOOL
                    // check.
                    GetConverterType(out string converterType);
                    if (!string.IsNullOrEmpty(converterType))
                    {
                        sourceType = converterType;
                    }

                    ValidateTriggerVariable(sourceType);
                    return;
                }

                if (targetProperty.GetPropertyObject() is ILevelAlarm)
                {
                    ValidateLevelAlarm(variable);
                    return;
                }

                if (OnValidateTrendGraphProperty(variable))
                {
                    targetProperty.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                    return;
                }

                // This Warning is added before and regardless of the converter check below.
                if (!(targetProperty.GetPropertyObject() is IConverterData))
                {
                    targetProperty.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                }

                var converterSource = variable.VariableType;
                var converterOutput = CheckConverterMismatch(converterSource.ToString(), targetType, out bool isConverterMatch);
                if (!isConverterMatch)
                {
                    if (!string.IsNullOrEmpty(converterOutput))
                    {
                        sourceType = converterOutput;
                    }

                    if (BindingHelper.IsIgnoredMismatchError(targetProperty))
                    {
                        return;
                    }
                    ValidatePropertyMismatch(sourceType, targetType);
                }
            }
        }

        private void VariableBindingSourceUpdated(object sender, EventArgs e)
        {
            OnSourceUpdated(sender, e);
        }


           /// <summary>
           /// Arrays, UDT arrays, UDT structures and non-BOOL variables get an Error. A scalar BOOL
           /// still gets a Warning entry, not none.
           /// </summary>
           private void ValidateBoolAlarm(IVariable variable)
        {
            if (variable.IsArray || variable.IsUdtArray || variable.IsUdtStructure ||
                variable.VariableType != VariableTypes.BOOL)
            {
                (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                return;
            }

            // field not show anymore after removing filter, so enable update on run to show error on run time
            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
        }

        /// <summary>
        /// The check is case-insensitive, so "bool" passes. A passing type still gets a Warning.
        /// </summary>
        private void ValidateTriggerVariable(string sourceType)
        {
            if (sourceType.ToUpperInvariant() != "BOOL")
            {
                (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                return;
            }

            // field not show anymore after removing filter, so enable update on run to show error on run time
            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
        }

        /// <summary>
        /// Level alarms need a scalar, non-UDT variable outside this list; an INT scalar passes,
        /// while WSTRING or any array fails with an Error.
        /// </summary>
        private void ValidateLevelAlarm(IVariable variable)
        {
            var invalidList = new List<VariableTypes>
            {
                VariableTypes.DATE,
                VariableTypes.TIME_OF_DAY,
                VariableTypes.BOOL,
                VariableTypes.DATE_AND_TIME,
                VariableTypes.WSTRING,
                VariableTypes.TIME,
                VariableTypes.STRING
            };
            if (variable.IsArray || variable.IsUdtArray || variable.IsUdtStructure ||
                invalidList.Any(x => x == variable.VariableType))
            {
                (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                return;
            }

            // field not show anymore after removing filter, so enable update on run to show error on run time
            (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
        }

        /// <summary>
        /// The script service reports whether the target control is of the "IsBlockTrend" kind.
        /// That flag goes to the helper that decides whether the parent selection is an error.
        /// </summary>
        private bool IsShowErrorOnArrayOrStructureParentSelection(IVariable variable)
        {
            var scriptService = DomainServiceLocator.Default.Resolve<IScriptAccessService>();
            var isType = scriptService.OnValidateControlProperty("IsBlockTrend", (TargetProperty as IBindableProperty)?.GetPropertyObject()?.Type, TargetProperty?.Name);
            return BindingHelper.ContainsErrorsOnParentSelection(variable, isType);
        }

        /// <summary>
        /// Returns true only when the script service exists, reports a trend-graph variable
        /// property, and the source type is DATE or TIME_OF_DAY.
        /// </summary>
        private bool OnValidateTrendGraphProperty(IVariable variable)
        {
            var scriptService = DomainServiceLocator.Default.Resolve<IScriptAccessService>();
            if (scriptService != null)
            {
                var isType = scriptService.OnValidateControlProperty("IsTrendGraphVariableProperty", (TargetProperty as IBindableProperty)?.GetPropertyObject()?.Type, TargetProperty?.Name);
                if (isType)
                {
                    if (Source.SourcePropertyType == VariableTypes.DATE.ToString() ||
                        Source.SourcePropertyType == VariableTypes.TIME_OF_DAY.ToString())
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
