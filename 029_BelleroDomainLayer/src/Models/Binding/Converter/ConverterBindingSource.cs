/*
 * Ties a target property to a converter, which the stored source value identifies by "Expression"
 * (a converter id, or -1) and "ConverterName". Synchronize first resolves the converter through
 * the target service into Converter: by id, or by name when Expression is -1, with the found id
 * then written back. It then records or clears the undefined-converter error on the target.
 * GetSaveDictionary turns the stored value back into the by-name form with Expression -1, the form
 * that loading resolves by name. GetConverterType derives a value-type label from the resolved
 * converter.
 */
namespace Bellero.DomainLayer.Models.Binding.Converter
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Converter;
    using Bellero.DomainLayer.Interface.Models.Expression;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Models.Binding.Expression;
    using Bellero.DomainLayer.Services.Binding;
    using Bellero.SharedInterfaces.Interfaces;

    [Serializable]
    internal sealed class ConverterBindingSource : BindingSource, IConverterBindingSource
    {
        /// <summary>
        /// Resolved converter. It is null until SynchronizeSourceObject finds one, and is set back
        /// to null when a lookup fails or on Dispose.
        /// </summary>
        private IConverterData _converter;

        /// <summary>
        /// No converter lookup happens here; Converter stays null until Synchronize or
        /// SynchronizeSourceObject runs.
        /// </summary>
        public ConverterBindingSource(IDictionary<string, object> data)
        {
            this.SetSourceValue(data, false);
        }

        public IConverterData Converter
        {
            get
            {
                return this._converter;
            }

            set
            {
                this._converter = value;
            }
        }

        public object Data => this.ElementName;

        /// <summary>
        /// While the converter is unresolved, the stored ConverterName is shown with the
        /// "[undefined]" prefix; the stored value then needs a "ConverterName" entry, or the
        /// indexer throws.
        /// </summary>
        public string ElementName
        {
            get
            {
                if (this.Converter != null)
                {
                    return this.Converter.Name;
                }

                return "[undefined]" + this.SourceValue["ConverterName"];
            }
        }

        public IExpression Expression { get; set; }

        public string SourcePropertyType { get; }

        /// <summary>
        /// Only the stored value is copied; Converter and Expression start empty in the clone until
        /// it is synchronized.
        /// </summary>
        public IBindingSource Clone()
        {
            return new ConverterBindingSource(this.SourceValue.ToDictionary());
        }

        /// <summary>
        /// Returns true only when it switched the target binding from TwoWay to OneWay because the
        /// new converter type is in the one-way-only set. It returns false for a non-bindable
        /// target, an empty type, or when nothing was changed.
        /// </summary>
        public bool ConverterTypeChangeValidator(string newConverterType)
        {
            if (!(this.TargetProperty is IBindableProperty) || string.IsNullOrEmpty(newConverterType))
            {
                return false;
            }

            if (BindingHelper.OneWaySupportedConverter.Contains(newConverterType)
                && (this.TargetProperty.Value as IBinding)?.Mode == BindingMode.TwoWay)
            {
                ((IBinding)this.TargetProperty.Value).Mode = BindingMode.OneWay;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both branches use the same message key: ERROR when the converter is unresolved and NONE
        /// when it is resolved, which clears it. Which one is added tracks resolution state.
        /// </summary>
        public void ConverterUndefinedValidation()
        {
            // Targets that are not bindable get no error entry at all.
            if (!(this.TargetProperty is IBindableProperty target))
            {
                return;
            }

            if (this.Converter == null)
            {
                target.AddError(
                    new ErrorIdentifier(
                        ErrorLevels.Error,
                        "ERROR_MESSAGE_CONVERTER_UNDEFINED",
                        this.TargetProperty.Name));
            }
            else
            {
                target.AddError(
                    new ErrorIdentifier(
                        ErrorLevels.None,
                        "ERROR_MESSAGE_CONVERTER_UNDEFINED",
                        this.TargetProperty.Name));
            }
        }

        /// <summary>
        /// Returns null when no converter is resolved, when its type is not one handled here, or
        /// when an Expression converter has no binding under its "Expression" property. It returns
        /// an empty string for a Range converter without properties. Unit and Scale map to
        /// "Numeric", and Range maps the rangeType property through GetRangeConverterType.
        /// </summary>
        public string GetConverterType(string rangeType)
        {
            var type = (string)null;
            if (this.Converter != null)
            {
                if (this.Converter.Type == ConverterTypes.Unit.ToString() || this.Converter.Type == ConverterTypes.Scale.ToString())
                {
                    type = "Numeric";
                }
                else if (this.Converter.Type == ConverterTypes.Range.ToString())
                {
                    if (this.Converter.Properties != null)
                    {
                        // The property value must be a boxed int, otherwise this cast throws.
                        var rangeToField = (int)this.Converter.Properties[rangeType];
                        type = this.GetRangeConverterType(rangeToField);
                    }
                    else
                    {
                        type = string.Empty;
                    }
                }
                else if (this.Converter.Type == ConverterTypes.Expression.ToString())
                {
                    if (this.Converter.Properties?.FirstOrDefault(x => x.Name == "Expression")?.Value is IBinding binding)
                    {
                        type = this.GetExpressionType(binding.Source as ExpressionBindingSource);
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Produces the by-name form for saving: a stored id other than -1 becomes -1, and if that
        /// converter still exists ConverterName is refreshed to its current name. Example:
        /// {Expression: 7, ConverterName: "Old"} with converter 7 now named "Speed" saves as
        /// {Expression: -1, ConverterName: "Speed"}; if converter 7 is gone, the name stays "Old".
        /// A missing or non-numeric Expression leaves the copy unchanged.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var element = this.SourceValue.ToDictionary();
            if (element.ContainsKey("Expression") && int.TryParse(element["Expression"].ToString(), out var id)
                                                  && id != -1)
            {
                var converterData = TargetService.ConverterService.QueryProvider.FindById(id);
                if (converterData != null)
                {
                    element["ConverterName"] = converterData.Name;
                }

                element["Expression"] = -1;
            }

            return element;
        }

        /// <summary>
        /// Only IConverterData is supported, looked up by the stored Expression id; every other
        /// type gives default. A stored -1 is looked up as id -1.
        /// </summary>
        public override TSource GetSourceClass<TSource>()
        {
            if (typeof(TSource).Equals(typeof(IConverterData)))
            {
                return TargetService.ConverterService.QueryProvider.FindById(
                    Convert.ToInt32(this.SourceValue["Expression"], CultureInfo.InvariantCulture)) as TSource;
            }

            return default;
        }

        /// <summary>
        /// Resolution must run first, because the validation reads Converter.
        /// </summary>
        public void Synchronize()
        {
            this.SynchronizeSourceObject();
            this.ConverterUndefinedValidation();
        }

        public IPropertyObject SynchronizeSourceObject()
        {
            // id stays 0 when Expression is missing, and TryParse also gives 0 for a non-numeric
            // value, so both cases are looked up as id 0.
            var id = 0;
            if (this.SourceValue.ContainsKey("Expression"))
            {
                int.TryParse(this.SourceValue["Expression"].ToString(), out id);
            }

            IConverterData converterData;
            // A name match writes the found id back into the stored value, so later calls look up
            // by id. Example: Expression -1 with ConverterName "Speed", and converter 4 named
            // "Speed", becomes Expression 4.
            if (id == -1)
            {
                // A null target service or converter service gives a null result, which leaves the
                // converter unresolved.
                converterData = TargetService?.ConverterService?.QueryProvider
                    .FindByName(this.SourceValue["ConverterName"].ToString());
                if (converterData != null)
                {
                    var sourceValue = this.SourceValue.ToDictionary();
                    sourceValue["Expression"] = converterData.Id;
                    this.SetSourceValue(sourceValue);
                }
            }
            else
            {
                converterData = TargetService?.ConverterService?.QueryProvider.FindById(id);
            }

            if (converterData == null)
            {
                this.Converter = null;
            }
            else
            {
                this.Converter = converterData;
            }

            // Returns null when unresolved.
            return this.Converter;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._converter = null;
                this.Expression = null;
            }
        }

        /// <summary>
        /// Returns an empty string when there are no sources. Otherwise the result starts as the
        /// numeric type of the first source and becomes "STRING" as soon as any source with a
        /// non-empty property type maps to "STRING". Example: if the first source maps to a numeric
        /// type and the second maps to "STRING", the result is "STRING".
        /// </summary>
        private string GetExpressionType(ExpressionBindingSource expressionBindingSource)
        {
            var type = string.Empty;
            var sources = expressionBindingSource?.Sources?.ToList();
            if (sources != null && sources.Any())
            {
                type = BindingMapper.GetNumericType(sources.ElementAt(0).Source.SourcePropertyType);
                foreach (var binding in sources)
                {
                    if (!string.IsNullOrEmpty(binding.Source.SourcePropertyType))
                    {
                        var numericType = BindingMapper.GetNumericType(binding.Source.SourcePropertyType);
                        if (numericType != null && numericType.Equals("STRING"))
                        {
                            type = numericType;
                            break;
                        }
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Any value outside the listed cases gives an empty string.
        /// </summary>
        private string GetRangeConverterType(int toType)
        {
            switch ((RangeToFields)toType)
            {
                case RangeToFields.Boolean:
                    return "bool";
                case RangeToFields.Numeric:
                case RangeToFields.ColorID:
                case RangeToFields.ColorCode:
                    return "Numeric";
                case RangeToFields.Date_Time:
                    return "DATE_AND_TIME";
                case RangeToFields.String:
                case RangeToFields.LanguageText:
                    return "String";
                default:
                    return string.Empty;
            }
        }
    }
}
