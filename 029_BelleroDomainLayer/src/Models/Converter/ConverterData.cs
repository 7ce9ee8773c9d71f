/*
 * Holds a converter's Type, Name, Description and Id on top of DataModel. It writes them, plus
 * each non-default property that has a value, into a save dictionary, reads them back through
 * SetProperties, and clones through the converter factory. When data changes, RaiseDataChanged
 * publishes events and has the property factory rebuild the unit properties or range properties
 * before the base notification runs. Validation goes from ValidateProperty through
 * UpdatePropertyErrors to a validator, and the results become ConverterFeedbackItems keyed by Id.
 * A converter whose Id is zero or negative is not validated. GetDependentProperties widens a
 * changed name so that linked Range entries are revalidated too.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.SharedInterfaces.Extensions;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Converter;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Models.Converter
{
    [Serializable]
    internal class ConverterData : DataModel, IConverterData
    {
        /// <summary>
        /// Used only by Clone to create the copy.
        /// </summary>
        private IConverterDataFactory _converterFactory;
        /// <summary>
        /// Used to rebuild the unit and range properties when Category, FromType or ToType changes,
        /// and to refresh the Range default.
        /// </summary>
        private IConverterPropertyFactory _converterpropFactory;
        private string description;
        private int id;

        /// <summary>
        /// The script service and the event publisher go to the base class, and the two factories
        /// are kept for later use.
        /// </summary>
        public ConverterData(IConverterDataFactory converterFactory, IConverterPropertyFactory converterpropFactory,
         IScriptAccessService scriptAccessService, IEventPublisher _serviceEventHandler) : base(scriptAccessService, _serviceEventHandler)
        {
            _converterpropFactory = converterpropFactory;
            _converterFactory = converterFactory;
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                SetProperty(ref description, value, "Description");
            }
        }

        /// <summary>
        /// Joins the feedback type with the Id, so a converter with Id 7 gives "Converter_7".
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", FeedbackItemType.Converter, Id);
            }
        }

        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.Converter;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                SetProperty(ref id, value, "Id");
                // This runs on every set, after SetProperty has stored the new value.
                UpdateErrorsOnIdChanged(value);
            }
        }

        /// <summary>
        /// Reads the same field as Id.
        /// </summary>
        public override int ModelId
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// The factory makes the copy, and Name, Type and Description are then copied onto it here.
        /// If the factory returns null, Clone returns null and nothing is copied.
        /// </summary>
        public object Clone()
        {
            IConverterData Converter = _converterFactory.CloneConverter(this);
            if (Converter != null)
            {
                Converter.Name = this.Name;
                Converter.Type = this.Type;
                Converter.Description = this.Description;
            }
            return Converter;
        }

        /// <summary>
        /// The "Properties" key is always written, even as an empty list. Properties that are still
        /// default, or whose Value is null, are left out.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var saveDictionary = new Dictionary<string, object>();
            saveDictionary["Type"] = Type;
            saveDictionary["Name"] = Name;
            saveDictionary["Description"] = Description;
            saveDictionary["Id"] = this.Id;
            var properties = new List<object>();
            if (this.Properties != null)
            {
                foreach (var property in this.Properties.Where(x => !x.IsDefault && x.Value != null))
                {
                    properties.Add(property.GetSaveDictionary());
                }
            }
            saveDictionary.Add("Properties", properties);
            return saveDictionary;
        }

        public override IValidator GetValidator(IPropertyObject propertyObject, IProperty validateProperty)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validateFunction;
            // The lookup key is the dotted path from GetPropertyName. The result is null when no
            // function is registered for that path or when Validator is null.
            if (GetValidationFunction().TryGetValue(this.GetPropertyName(validateProperty), out validateFunction))
                return this.Validator?.CreateValidator(validateFunction);
            return null;
        }

        /// <summary>
        /// A null list is ignored, so the defaults already set stay in place.
        /// </summary>
        public void SetDefaults(IList<IProperty> defaults)
        {
            if (defaults == null)
            {
                return;
            }
            Properties.Defaults = defaults;
        }

        public void SetProperties(IDictionary<string, object> data, bool isNew = false)
        {
            // "Type" is the only required key. A missing Id when isNew is false throws
            // KeyNotFoundException from the indexer.
            if (data == null || !data.ContainsKey("Type"))
            {
                throw new ArgumentException();
            }
            // The as-casts turn any non-string value into null instead of throwing.
            Type = data["Type"] as string;
            if (data.ContainsKey("Name"))
            {
                Name = data["Name"] as string;
            }
            if (data.ContainsKey("Description"))
            {
                this.Description = data["Description"] as string;
            }
            // New converters get Id -1, and ValidateProperty and GetExistingErrors skip ids of
            // zero or less, so they are not validated until they receive a real Id.
            this.Id = isNew ? -1 : Convert.ToInt32(data["Id"], CultureInfo.InvariantCulture);
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // The feedback item is tied to the current Id and the property path.
            return new ConverterFeedbackItem(errorIdentifier, Id, propertyName);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // A converter that has not been saved has no stored errors to look up.
            if (this.Id <= 0)
            {
                return null;
            }
            // Cast throws if any Converter-type feedback item is not a ConverterFeedbackItem.
            IEnumerable<ConverterFeedbackItem> feedbackItems =
                      TargetService?.GetFeedbackItemsByType(FeedbackItemType.Converter)?.Cast<ConverterFeedbackItem>();
            var items = feedbackItems?.Where(item => item.ConverterID == Id && item.PropertyName == propertyName);
            // The base lookup is used only when TargetService or its result is null. An empty
            // match is still returned as it is.
            return items ?? base.GetExistingErrors(propertyName);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher is resolved from the service locator on each call. The general
            // data-changed event goes out for every property name.
            var _serviceEventHandler = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            _serviceEventHandler?.Publish(new ConverterServiceDataChangedArgs());

            // A new category makes the old FromUnit and ToUnit choices invalid, so both are
            // rebuilt for that category.
            if (propertyName == "Category")
            {
                var CategoryId = this.Properties["Category"]?.ToString();
                if (!string.IsNullOrEmpty(CategoryId))
                {
                    var from_prop = this.Properties.FirstOrDefault(x => x.Name == "FromUnit");
                    var to_prop = this.Properties.FirstOrDefault(x => x.Name == "ToUnit");
                    // The old unit properties are removed only when both exist. Otherwise the
                    // refresh runs without removing them.
                    if (from_prop != null && to_prop != null)
                    {
                        this.Properties.Remove(from_prop);
                        this.Properties.Remove(to_prop);
                    }
                    if (this._converterpropFactory != null)
                    {
                        // Convert.ToInt32 throws FormatException when the category value is not
                        // numeric.
                        this._converterpropFactory.RefreshProperties(this, Convert.ToInt32(CategoryId, CultureInfo.InvariantCulture), "FromUnit");
                        this._converterpropFactory.RefreshProperties(this, Convert.ToInt32(CategoryId, CultureInfo.InvariantCulture), "ToUnit");
                    }
                }
                if (_serviceEventHandler != null)
                {
                    _serviceEventHandler.Publish(new ConverterPropertyChangedArgs());
                }
            }

            if ((propertyName == "FromType") || (propertyName == "ToType"))
            {
                var FromTypeId = this.Properties["FromType"]?.ToString();
                var ToTypeId = this.Properties["ToType"]?.ToString();
                // Only one of the two ids has to be set. A null id passed to Convert.ToInt32
                // becomes 0.
                if (!string.IsNullOrEmpty(FromTypeId) || !string.IsNullOrEmpty(ToTypeId))
                {
                    this._converterpropFactory?.RefreshRangeProperties(this, Convert.ToInt32(FromTypeId, CultureInfo.InvariantCulture),
                                                                        Convert.ToInt32(ToTypeId, CultureInfo.InvariantCulture), propertyName);
                }
                if (_serviceEventHandler != null)
                {
                    _serviceEventHandler.Publish(new ConverterPropertyChangedArgs());
                }
            }
            // The Range default is refreshed before the base notification, so listeners see the
            // updated default.
            UpdatePropertyDefaultValue(propertyName);
            base.RaiseDataChanged(propertyName);
        }

        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                // A validator from the Validator service is preferred. The converter's own
                // function table is the fallback.
                var validator = this.Validator?.GetValidator(propertyObject, validateProperty) ?? this.GetValidator(propertyObject, validateProperty);
                var valueContainer = validateProperty.Value;
                // A binding is validated as it is. A value container is unwrapped to its Data, or
                // passed whole if its Data is null.
                object value = valueContainer is IBinding ? valueContainer
                                                          : (valueContainer as IValueContainer)?.Data ?? valueContainer;
                var resultErrors = this.Validator?.ValidateWithParameters(propertyObject, validateProperty, value,
                                                                           new ReadOnlyDictionary<string, object>(parameter), validator);
                // The result is null when Validator is null, and then no errors are added.
                if (resultErrors == null)
                {
                    return;
                }
                // Each error is keyed by the property's full name, not by the name used to look up
                // the validator.
                resultErrors.ForEach(error => errs.Add(this.CreateFeedbackItem(validateProperty.GetFullName(), error)));
            }
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            List<IFeedbackItem> errs = new List<IFeedbackItem>();
            if (string.IsNullOrEmpty(propertyName))
            {
                // A null or empty name throws before any Id check.
                throw new ArgumentNullException("propertyName");
            }
            if (Id <= 0)
            {
                // For unsaved converters this returns an empty list and SkipValidation is not
                // called.
                return errs;
            }

            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                errs.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            } else
            {
                // Nested names such as "Range.FromData" are split at dots and resolved level by
                // level.
                var property = this.Properties?.GetProperty(propertyName.Split('.'));
                if (property != null)
                {
                    Dictionary<string, object> parameter = new Dictionary<string, object>();
                    parameter.Add("Converter", this);
                    parameter.Add("Properties", this.Properties);
                    this.UpdatePropertyErrors(this,errs, property,parameter);
                    // if not binded this.Properties are Unbidable and returns null
                    // if BindException this.Properties are unbinded, evaluates Expression/script
                    // it checks the expression errors for those properties which we don't need.

                    if ((property.Value is IBinding) && (!errs.Any()))
                    {
                        // For a bound property with no new errors, errors already stored under
                        // this name are added again. ToData is the exception.
                        if (property?.Name != "ToData")
                        {
                            List<IFeedbackItem> errorList = new List<IFeedbackItem>();
                            if (this.errors.TryGetValue(propertyName, out errorList))
                            {
                                errs.AddRange(errorList);
                            }
                        }
                    }
                }
            }
            // Reached for both Name and property paths whenever Id is positive.
            SkipValidation(propertyName);
            return errs;
        }

        private string GetPropertyName(IProperty property)
        {
            // Entries whose parent is a List or StructList are left out, so list element names do
            // not appear in the path. A FromData under an element of the Range list yields the
            // names Range and FromData.
            var result = property.AncestorsAndSelf().Where(x => (x.Parent == null || ((x.Parent.Type != "StructList") && (x.Parent.Type != "List")))).Select(x => x.Name);
            // Trim removes dots left at the ends when a kept entry has an empty name.
            return string.Join(".", result).Trim('.');
        }

        private void UpdatePropertyDefaultValue(string propertyName)
        {
            if ((propertyName == "FromType") || (propertyName == "ToType"))
            {
                // The Range default is refreshed for the type id chosen in FromType or ToType.
                var defaultProperty = this.Properties.Defaults.FirstOrDefault(x => x.Name == "Range");
                var property = (propertyName == "FromType") ? this.Properties.FirstOrDefault(x => x.Name == "FromType") : this.Properties.FirstOrDefault(x => x.Name == "ToType");
                if (property != null)
                {
                    string value = (property.Value as IValueContainer)?.Data?.ToString();
                    int id;
                    // A value that is not numeric or is missing skips the refresh and leaves the
                    // default unchanged.
                    if (int.TryParse(value, out id))
                    {
                        _converterpropFactory.RefreshRangeDefaultProperties(ref defaultProperty, id, propertyName);
                    }
                }
            }
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            // Every instance gets the validation functions from ConverterValidators.
            return ConverterValidators.GetAllValidationFunctions();
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // An equal value returns false right away, with no validation and no change of the
            // stored results.
            if (object.Equals(property.Value, value))
            {
                return false;
            }

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter.Add("Converter", this);
            parameter.Add("Properties", this.Properties);
            List<IFeedbackItem> errs = new List<IFeedbackItem>();
            // For Range converters the old range list value is disposed before it is replaced.
            if (this.Type.Equals("Range"))
            {
                (property.Value as RangeListValue)?.Dispose();
            }
            // The value is assigned before validation, so it stays set even when errors are found.
            property.Value = value;
            (value as ListValue)?.SetBindingForChildren();
            this.UpdatePropertyErrors(this, errs, property, parameter);
            // Results are recorded under the full name, and the method returns true only when
            // there are no errors.
            this.UpdateValidationResults(property?.GetFullName(), errs, true);
            return !errs.Any();
        }
        protected override bool CanSkipValidation(string propertyName)
        {
            // Names in validatePropertyList are never skipped. Other names are skipped only when
            // the base class also allows it.
            return (!(this.validatePropertyList.Contains(propertyName))) && (base.CanSkipValidation(propertyName));
        }

        protected override List<string> GetDependentProperties(string propertyName)
        {
            List<string> properties = new List<string>();
            // "FromMax" gives FromMin and FromMax. "Range" gives Range plus every FromData and
            // ToData path. FromType and ToType give only the range paths, not their own names.
            switch (propertyName)
            {
                // Range    ->  from/to, range when ranges is visible any change in from/to should trigger "Range" change
                // From/To  ->  from/to, range whenever From/To is changed range must be revalidated
                // From/To Min/ Max
                // From/To Type
                // Rest     ->  none
                case "Range":
                    properties.Add("Range");
                    properties.AddRange(GetRangeDependentProperties());
                    break;

                case "ToType":
                    properties.AddRange(GetRangeDependentProperties());
                    break;

                case "FromType":
                    properties.AddRange(GetRangeDependentProperties());
                    break;

                case "FromMin":
                case "FromMax":
                    properties.AddRange(new string[] { "FromMin", "FromMax" });
                    break;

                case "ToMin":
                case "ToMax":
                    properties.AddRange(new string[] { "ToMin", "ToMax" });
                    break;

                default:
                    properties.Add(propertyName);
                    break;
            }
            return properties;
        }
        protected List<string> GetRangeDependentProperties()
        {
            var propertyNames = new List<string>();
            // The list is empty when Range is missing or is not an IListProperty.
            var List = this.Properties["Range"] as IListProperty;
            if (List != null)
            {
                // Elements with no children are skipped, and each FromData or ToData child adds
                // its full name.
                List.Where(propCollection => propCollection?.Children != null)
                    .SelectMany(propCollection => propCollection.Children.Where(prop => prop?.Name == "ToData" || prop?.Name == "FromData"))
                    .ForEach(property =>
                      {
                          propertyNames.Add(property.GetFullName());
                      });
            }
            return propertyNames;
        }
    }
}
