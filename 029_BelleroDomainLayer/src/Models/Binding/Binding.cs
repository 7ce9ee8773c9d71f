/*
 * Abstract base for a binding that ties a source, and optionally a converter source, to a target
 * property. It holds the target only weakly and checks bindability and type compatibility,
 * recording each result on the target through AddError. It also turns itself into a nested save
 * dictionary. Assigning Source or ConverterSource moves a WeakEventManager subscription to that
 * source's BindingSourceValueUpdated event, and those updates drive the subclass's Synchronize.
 * Equality and hashing both use the flattened text of GetSaveDictionary. SetTargetProperty must
 * run before the validation methods can record anything, because the methods that read
 * TargetProperty return early when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding
{
    [Serializable]
    internal abstract class Binding : IEquatable<Binding>
    {
        private IBindingSource _bindingSource;
        private IBindingSource _converterBindingSource;
        /// <summary>
        /// Weak, so the binding does not keep the target property alive; TargetProperty yields null
        /// before SetTargetProperty or after the target is collected.
        /// </summary>
        private WeakReference<IProperty> _targetPropertyWeak;

	    protected IDictionary<string, object> DataSource = null;

        #region Property
        public abstract string Type { get; }

        #endregion

        public abstract void Synchronize();

        #region Public Methods

        #region IBinding Implementations
        /// <summary>
        /// Any mode other than OneWay is checked against the two-way maps in
        /// ValidatePropertyMismatch.
        /// </summary>
        public BindingMode Mode { get; set; } = BindingMode.TwoWay;

        /// <summary>
        /// Assigning goes through SetConverterBindingSource, which resubscribes and synchronizes
        /// the new converter source at once.
        /// </summary>
        public IBindingSource ConverterSource
        {
            get
            {
                return _converterBindingSource;
            }
            set
            {
                SetConverterBindingSource(value);
            }
        }

        public IPropertyValue FallbackValue
        {
            get;
            set;
        }

        /// <summary>
        /// Assigning goes through SetBindingSource, which moves the weak event subscription from
        /// the old source to the new one.
        /// </summary>
        public IBindingSource Source
        {
            get
            {
                return _bindingSource;
            }
            set
            {
                SetBindingSource(value);
            }
        }

        /// <summary>
        /// Add inner properties if this is composite binding.
        /// </summary>
        /// <param name="item"></param>
        public void Add(IProperty item)
        {
            // Always throws; this binding has no inner properties to add.
            throw new NotSupportedException();
        }

        #endregion IBinding Implementations

        #region Object overrides
        public override bool Equals(object obj)
        {
            // A null argument or one that is not a Binding arrives as null and falls to the
            // reference comparison below.
            return Equals(obj as Binding);
        }
        public bool Equals(Binding other)
        {
            // Only when both sides implement IBinding are they compared by content; otherwise
            // object reference equality decides.
            if (this is IBinding thisBinding)
            {
                if (other is IBinding otherBinding)
                {
                    // Two bindings are equal when their save dictionaries flatten to the same
                    // text, which also depends on the order in which the dictionaries enumerate.
                    return DataToStringBuilder(thisBinding.GetSaveDictionary()).Equals(DataToStringBuilder(otherBinding.GetSaveDictionary()));
                }
            }

            return base.Equals(other);
        }
        #endregion Object overrides
        public virtual void Dispose()
        {
            // The Source and ConverterSource setters are used to clear the fields, so the weak
            // event handlers are removed as well.
            if (Source != null)
            {
                Source.Dispose();
                Source.SourceUpdated -= OnSourceUpdated;
                Source = null;
            }
            DataSource = null;
            SourceUpdated = null;
            FallbackValue = null;
            SourceUpdated = null;
            if (ConverterSource != null)
            {
                ConverterSource.Dispose();
                ConverterSource = null;
            }
        }

        /// <summary>
        /// Uses the same flattened text as Equals, so bindings that compare equal get equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode()
        {
            if (this is IBinding thisBinding)
            {
                return DataToStringBuilder(thisBinding.GetSaveDictionary()).ToString().GetHashCode();
            }
            return base.GetHashCode();
        }

        public void SetTargetProperty(IProperty property, bool raiseSourceValueEvent = true)
        {
            // A null property is ignored and the previous target stays in place.
            if (property != null)
            {
                _targetPropertyWeak = new WeakReference<IProperty>(property);
                // TargetProperty is read back from the weak reference just stored. For a
                // BindingSource-based source, passing true raises BindingSourceValueUpdated, which
                // reaches OnBindingSourceValueUpdated and so Synchronize.
                Source?.SetTargetProperty(TargetProperty, raiseSourceValueEvent);
                ConverterSource?.SetTargetProperty(TargetProperty, raiseSourceValueEvent);
            }
        }

        /// <summary>
        /// Returns true when an error is found, not when the binding is valid. Checks run in a
        /// fixed order: target bindability, source bindability, the two-way requirement, then the
        /// converter. Each passing check records a None-level entry under its message key, and the
        /// first failing check stops the run, so later keys are left untouched.
        /// </summary>
        public virtual bool ValidatePropertyBindableProperty(IProperty targetProperty, IProperty sourceProperty, BindingMode mode, string sourceName = "")
        {
            if (targetProperty.Bindable == Bellero.SharedInterfaces.Defines.Bindable.None || targetProperty.Bindable == Bellero.SharedInterfaces.Defines.Bindable.ReadOnly)
            {
                (targetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, TargetBindabeError,
                    targetProperty.Name));
                return true;
            }

            (targetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.None, TargetBindabeError,
                targetProperty.Name));

            // A missing source property counts as ReadOnly. It passes the None check but fails in
            // TwoWay mode; with OneWay it goes on to the converter check.
            Bindable binding = sourceProperty?.Bindable ?? Bellero.SharedInterfaces.Defines.Bindable.ReadOnly;

            if (binding == Bellero.SharedInterfaces.Defines.Bindable.None)
            {
                (targetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, SourceBindabeError,
                    sourceProperty?.Name ?? sourceName));
                return true;
            }

            (targetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.None, SourceBindabeError,
                sourceProperty?.Name ?? sourceName));

            // Example: mode TwoWay with a ReadOnly source records SourceTwoBindabeError at Error
            // level and returns true.
            if (mode == BindingMode.TwoWay && binding != Bellero.SharedInterfaces.Defines.Bindable.ReadWrite)
            {
                (targetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.Error, SourceTwoBindabeError,
                    sourceProperty?.Name ?? sourceName));
                return true;
            }

            (targetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.None, SourceTwoBindabeError,
                (sourceProperty?.Name ?? sourceName)));

            return IsValidConverter(targetProperty, sourceProperty, sourceName);
        }

        /// <summary>
        /// Returns the converter's ToType, or null without a converter, and callers use it as the
        /// effective source type. A Range converter with a FromType checks FromType against the
        /// source type in the range map. Any other converter with a ToType checks source against
        /// target in the converter map. containsErrors is true only when that map gives Error.
        /// </summary>
        public string CheckConverterMismatch(string bindingSourceType, string targetType, out bool containsErrors)
        {
            var converterFromType = GetConverterType(out var converterToType);
            containsErrors = false;

            if (!string.IsNullOrEmpty(converterFromType))
            {
                containsErrors = ValidateConverterMismatch(converterFromType, bindingSourceType, true);
            }
            else if (!string.IsNullOrEmpty(converterToType)  && (ConverterSource as IConverterBindingSource)?.Converter.Type != ConverterTypes.Range.ToString())
            {
                containsErrors = ValidateConverterMismatch(bindingSourceType, targetType, false);
            }

            return converterToType;
        }

        public virtual void ValidatePropertyMismatch(string sourceType, string targetType)
        {
            // The check is skipped when the target has been collected or when it belongs to
            // converter data.
            var bindingEnded = TargetProperty as IBindableProperty;
            if (bindingEnded == null || bindingEnded.GetPropertyObject() is IConverterData)
            {
                return;
            }

            var validation = ErrorLevels.None;
            // A variable target fed by a variable source uses the variable maps; every other
            // pairing uses the generic maps.
            if (bindingEnded?.GetPropertyObject() is IVariable && Source is IVariableBindingSource)
            {
                validation = Mode == BindingMode.OneWay
                    ? BindingMapper.GetOneWayBindingMapValue(sourceType, targetType)
                    : BindingMapper.GetTwoWayBindingMapValue(sourceType, targetType);
            }
            else
            {
                var variableSourceType = sourceType;
                // For a variable source bound through a property other than Value, InitialValue,
                // Min or Max, that property's own type replaces the passed source type.
                if (Source is IVariableBindingSource vbs && vbs.SourceProperty.Name != "Value" && vbs.SourceProperty.Name != "InitialValue" && vbs.SourceProperty.Name != "Min" && vbs.SourceProperty.Name != "Max")
                {
                    variableSourceType = vbs.SourceProperty.Type;
                }

                validation = Mode == BindingMode.OneWay
                    ? BindingMapper.GetGenericOneWayBindingMapValue(variableSourceType, targetType)
                    : BindingMapper.GetGenericTwoWayBindingMapValue(variableSourceType, targetType);
            }

            // The result is recorded even when it is None, under the same key that
            // ValidateConverterMismatch uses.
            bindingEnded.AddError(new ErrorIdentifier(validation, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
        }

        /// <summary>
        /// ToType is read for any converter source, but FromType only for a Range converter. The
        /// return value is therefore null when there is no converter source or the converter is not
        /// Range.
        /// </summary>
        public string GetConverterType(out string converterToType)
        {
            var converterSource = ConverterSource as IConverterBindingSource;
            string converterFromType = null;
            converterToType = null;
            if (converterSource != null)
            {
                converterToType = converterSource.GetConverterType("ToType");
                if (converterSource.Converter.Type == ConverterTypes.Range.ToString())
                {
                    converterFromType = converterSource.GetConverterType("FromType");
                }
            }

            return converterFromType;
        }

        /// <summary>
        /// The level is recorded on the target whatever it is, but only ErrorLevels.Error makes
        /// this return true.
        /// </summary>
        public virtual bool ValidateConverterMismatch(string sourceType, string targetType, bool isRange)
        {
            var bindingEnded = TargetProperty as IBindableProperty;

            // Returns false, meaning no error, when there is no bindable target to record on.
            if (bindingEnded == null || bindingEnded.GetPropertyObject() is IConverterData)
            {
                return false;
            }

            ErrorLevels validation = ErrorLevels.None;
            validation = isRange ? BindingMapper.GetRangeConverterBindingMapValue(sourceType, targetType) :
                BindingMapper.GetConverterBindingMapValue(sourceType, targetType);

            bindingEnded.AddError(new ErrorIdentifier(validation, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
            if (validation.Equals(ErrorLevels.Error))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the dictionary to save as project file.
        /// </summary>
        /// <returns></returns>
        public virtual IDictionary<string, object> GetSaveDictionary()
        {
            // Shape is {"Value": {...}}. FallbackValue saves only the Data of an IValueContainer
            // and null otherwise; Source and Converter are null when absent.
            return new Dictionary<string, object>
            {
                ["Value"] = new Dictionary<string, object>
                {
                    ["Type"] = "Binding",
                    ["BindingType"] = Type,
                    ["Source"] = Source?.GetSaveDictionary(),
                    ["FallbackValue"] = (FallbackValue as IValueContainer)?.Data,
                    ["Mode"] = Mode.ToString(),
                    ["Converter"] = ConverterSource?.GetSaveDictionary()
                }
            };
        }

        #endregion
        
        /// <summary>
        /// Replaces Source, FallbackValue and ConverterSource on the clone with clones of this
        /// instance's values. Mode and the target are not copied here.
        /// </summary>
        internal void CloneProperties(ref IBinding clone)
        {
            // Assigning through the clone's setters also subscribes the clone to the cloned
            // sources.
            clone.Source = Source?.Clone();
            clone.FallbackValue = FallbackValue?.Clone();
            clone.ConverterSource = ConverterSource?.Clone();
        }

        /// <summary>
        /// Flattens a value recursively into one string with no separators. Dictionaries go in
        /// enumeration order, key before value, and null leaves add nothing. Example: {"Mode":
        /// "TwoWay", "Source": null} becomes "ModeTwoWaySource".
        /// </summary>
        private System.Text.StringBuilder DataToStringBuilder(object value, System.Text.StringBuilder container = null)
        {
            if (container == null)
            {
                container = new System.Text.StringBuilder();
            }

            switch (value)
            {
                case IDictionary<string, object> dictionary:
                    dictionary.ForEach(pair => 
                        DataToStringBuilder(pair, container));
                    break;
                case KeyValuePair<string, object> pair:
                    DataToStringBuilder(pair.Key, container);
                    DataToStringBuilder(pair.Value, container);
                    break;
                // Only IList<object> is walked; other collections fall through to ToString.
                case IList<object> list:
                    list.ForEach(item =>
                        DataToStringBuilder(item, container));
                    break;
                default:
                    container.Append(value?.ToString() ?? string.Empty);
                    break;
            }

            return container;
        }

         /// <summary>
         /// Like ValidatePropertyBindableProperty, returns true when an error is found. Without a
         /// converter source it returns false after recording a None entry under
         /// SourceTwoBindabeError.
         /// </summary>
         private bool IsValidConverter(IProperty targetProperty, IProperty sourceProperty, string sourceName)
        {
            var converterBindingSource = ConverterSource as IConverterBindingSource;
            var bindingEnded = targetProperty as IBindableProperty;

            // A converter source with no converter is an error in its own right.
            if (converterBindingSource != null && converterBindingSource.Converter == null)
            {
                if (bindingEnded != null)
                {
                    bindingEnded.AddError(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_CONVERTER_UNDEFINED", targetProperty.Name));
                }

                return true;
            }

            if (converterBindingSource != null && converterBindingSource.Converter != null)
            {
                if (bindingEnded != null)
                {
                    bindingEnded.AddError(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_CONVERTER_UNDEFINED", targetProperty.Name));
                }

                // When the converter source's type-change check reports true, this returns true
                // without touching the two-way key.
                if (converterBindingSource.ConverterTypeChangeValidator(converterBindingSource.Converter?.Type))
                {
                    return true;
                }
            }

            if (bindingEnded != null)
            {
                bindingEnded.AddError(new ErrorIdentifier(ErrorLevels.None, SourceTwoBindabeError,
                    sourceProperty?.Name ?? sourceName));
            }

            return false;
        }

        /// <summary>
        /// Every VariableTypes name except NONE, matched case-insensitively;
        /// OnValidateTextBoxTextProperty uses it.
        /// </summary>
        private static readonly HashSet<string> _supportedTypes = GetAllowedTypeList();

        private void OnBindingSourceValueUpdated(object sender, EventArgs eventArgs)
        {
            // Runs the subclass's checks first, then the converter's undefined-converter check.
            Synchronize();
            (ConverterSource as IConverterBindingSource)?.ConverterUndefinedValidation();
        }

        private void OnConverterBindingSourceValueUpdated(object sender, EventArgs eventArgs)
        {
            // The converter source is synchronized before the binding, so Synchronize sees the
            // current converter state; listeners of SourceUpdated are then notified.
            _converterBindingSource?.Synchronize();
            Synchronize();
            OnSourceUpdated(sender, eventArgs);
            (ConverterSource as IConverterBindingSource)?.ConverterUndefinedValidation();
        }

        protected void OnSourceUpdated(object sender, EventArgs e)
        {
            SourceUpdated?.Invoke(sender, e);
        }

        private void SetBindingSource(IBindingSource bindingSource)
        {
            // The handler is removed from the previous source before the field is replaced, so
            // updates from the old source stop reaching this binding.
            WeakEventManager<IBindingSource, EventArgs>.RemoveHandler(_bindingSource, "BindingSourceValueUpdated", OnBindingSourceValueUpdated);
            _bindingSource = bindingSource;
            if (_bindingSource != null)
            {
                WeakEventManager<IBindingSource, EventArgs>.AddHandler(_bindingSource, "BindingSourceValueUpdated", OnBindingSourceValueUpdated);
            }
        }

        private void SetConverterBindingSource(IBindingSource bindingSource)
        {
            WeakEventManager<IBindingSource, EventArgs>.RemoveHandler(_converterBindingSource, "BindingSourceValueUpdated", OnConverterBindingSourceValueUpdated);
            _converterBindingSource = bindingSource;
            // A new converter source is synchronized immediately, before this binding subscribes
            // to its updates.
            _converterBindingSource?.Synchronize();
            if (_converterBindingSource != null)
            {
                WeakEventManager<IBindingSource, EventArgs>.AddHandler(_converterBindingSource, "BindingSourceValueUpdated", OnConverterBindingSourceValueUpdated);
            }

        }

        private static HashSet<string> GetAllowedTypeList()
        {
            var noneVariableType = VariableTypes.NONE.ToString();
            var allowedTypes = new HashSet<string>(
                                    Enum.GetNames(typeof(VariableTypes))
                                        .Where(x => x != noneVariableType),
                                        StringComparer.OrdinalIgnoreCase);

            return allowedTypes;
        }

        /// <summary>
        /// Returns true only when the script access service reports the target as a text box text
        /// property and the source type is either unknown or a VariableTypes name. A missing
        /// service, a negative answer or an unsupported source type returns false and records
        /// nothing.
        /// </summary>
        internal bool OnValidateTextBoxTextProperty()
        {
            IScriptAccessService scriptAccessService = DomainServiceLocator.Default.Resolve<IScriptAccessService>();

            if (scriptAccessService != null
                && scriptAccessService.OnValidateControlProperty("IsTextBoxTextProperty", (TargetProperty as IBindableProperty)?.GetPropertyObject()?.Type, TargetProperty?.Name))
            {
                // A null SourcePropertyType is treated as supported.
                if (Source?.SourcePropertyType != null && !_supportedTypes.Contains(Source.SourcePropertyType))
                {
                    return false;
                }
                (TargetProperty as IBindableProperty)?.AddError(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_TYPE_MISMATCH", TargetProperty.Name));
                return true;
            }
            return false;
        }

        #region Constants
        /// <summary>
        /// Message keys passed to ErrorIdentifier; the same key is recorded at Error or None level.
        /// </summary>
        private const string SourceBindabeError = "ERROR_MESSAGE_SOURCE_BINDABLE";
        private const string SourceTwoBindabeError = "ERROR_MESSAGE_SOURCE_TWOWAYBINDING";
        private const string TargetBindabeError = "ERROR_MESSAGE_TARGET_BINDABLE";
        #endregion

        /// <summary>
        /// Target Processor's property
        /// </summary>
        protected IProperty TargetProperty
        {
            get
            {
                IProperty target = null;
                // Null when the target was never set or has been collected.
                _targetPropertyWeak?.TryGetTarget(out target);
                return target;
            }
        }

        /// <summary>
        /// Runtime target
        /// </summary>
        protected ITargetService TargetService => DomainServiceLocator.Default.Resolve<ITargetService>();

        /// <summary>
        /// The backing field is excluded from serialization, so subscribers are not serialized with
        /// the binding.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler SourceUpdated;
    }
}
