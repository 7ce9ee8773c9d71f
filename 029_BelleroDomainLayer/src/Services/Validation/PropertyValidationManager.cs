/*
 * Keeps one process-wide registry of validators in three concurrent maps, each keyed by a small
 * identifier struct. The first map is keyed by a property object's Identifier plus a dotted
 * property path, the second by a type name and property name, and the third by a service's string
 * form and property name. Validators arrive through AddValidator calls or through events from the
 * IServiceEventHandler, and ValidationClearedEvent empties all three maps. The Validate overloads
 * look up and run a stored validator, returning an empty sequence when none is found; the
 * overloads that take a validator register it only when its key is free. A validator wraps a
 * delegate, a script function taken from the global script table, or a script value stored in a
 * Lua table, and the manager also keeps per-type lists of simulation validation properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.ScriptServices.ScriptHost.Helper;

namespace Bellero.DomainLayer.Services.Validation
{
    /// <summary>
    /// The constructor is private, so GetInstance is the only way to get one; the script service
    /// from the first successful call is kept for the life of the process.
    /// </summary>
    internal class PropertyValidationManager : IPropertyValidationManager
    {
        /// <summary>
        /// Key in validation data whose string value becomes the prefix of the script function
        /// name; Validator strips it from the parameters it stores.
        /// </summary>
        private const string TypePropertyName = "Type";
        /// <summary>
        /// Suffix of every script validation function name, and the whole name when no Type prefix
        /// is given.
        /// </summary>
        private const string ValidationName = "Validate";

        /// <summary>
        /// volatile so the unlocked first check in GetInstance reads the reference published by
        /// whichever thread built the instance.
        /// </summary>
        private static volatile IPropertyValidationManager instance;
        private static object gateObject = new object();

        /// <summary>
        /// Compares type and property name ignoring case. Filled by AddValidator with the custom
        /// flag set, by CustomValidationAddedEvent and by the string Validate overload that takes a
        /// validator.
        /// </summary>
        private readonly IDictionary<CustomIdentifier, IValidator> customValidations;
        /// <summary>
        /// Keyed by the service's invariant string form and property name;
        /// ServiceValidationAddedEvent is the only writer.
        /// </summary>
        private readonly IDictionary<ServiceIdentifier, IValidator> serviceValidations;
        /// <summary>
        /// Keyed by object Identifier and dotted property path, ignoring case; most IPropertyObject
        /// and IProperty lookups go here.
        /// </summary>
        private readonly IDictionary<PropertyIdentifier, IValidator> validations;

        /// <summary>
        /// One shared instance, handed out by CreateEmptyValidator, that reports no errors.
        /// </summary>
        private IValidator emptyValidator = new EmptyValidator();
        private IServiceEventHandler eventHandler;
        private IScriptAccessService scriptService;
        /// <summary>
        /// Maps a type name to its simulation property names; a plain Dictionary using the default
        /// case-sensitive string comparison.
        /// </summary>
        private IDictionary<string, IEnumerable<string>> simulationValiationProperties;

        private PropertyValidationManager(IScriptAccessService service)
        {
            scriptService = service;

            validations = new ConcurrentDictionary<PropertyIdentifier, IValidator>();
            customValidations = new ConcurrentDictionary<CustomIdentifier, IValidator>();
            serviceValidations = new ConcurrentDictionary<ServiceIdentifier, IValidator>();

            // The event handler comes from the service locator rather than the caller, and because
            // the constructor runs once, each handler below is attached once.
            eventHandler = DomainServiceLocator.Default.Resolve<IServiceEventHandler>();

            // The add handlers are async void and do their work inside Task.Run, so a validator
            // may not be stored yet when the call that raised the event returns.
            eventHandler.Subscribe<ValidationAddedEvent>(e => AddBehavior(e));
            eventHandler.Subscribe<CustomValidationAddedEvent>(e => AddBehavior(e));
            eventHandler.Subscribe<DeviceValidationAddedEvent>(e => AddBehavior(e));
            eventHandler.Subscribe<ServiceValidationAddedEvent>(e => AddBehavior(e));
            // Clearing runs directly on the event's thread, while the add handlers run on the
            // thread pool.
            eventHandler.Subscribe<ValidationClearedEvent>(_ => ClearBehaviors());

            simulationValiationProperties = new Dictionary<string, IEnumerable<string>>();
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static IPropertyValidationManager GetInstance(IScriptAccessService service)
        {
            // Checked on every call, even once the instance exists.
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            // Double-checked locking: the outer check skips the lock once an instance exists, and
            // the inner check stops two racing callers from each building one. The service passed
            // on later calls is ignored.
            if (instance == null)
            {
                lock (gateObject)
                {
                    if (instance == null)
                    {
                        instance = new PropertyValidationManager(service);
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Wraps the delegate and its data in a SimpleValidator and stores it under a string key,
        /// replacing any validator whose type and property differ only in case. With the custom
        /// flag the key is a CustomIdentifier. Otherwise it is a PropertyIdentifier whose path is
        /// the given name as is, so it matches lookups made with IProperty objects only when their
        /// computed dotted path equals that name.
        /// </summary>
        public void AddValidator(string objectType, string propertyName, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction, IReadOnlyDictionary<string, object> validationData, bool isCustomPropertyValidation)
        {
            if (string.IsNullOrEmpty(objectType))
            {
                throw new ArgumentNullException(nameof(objectType));
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (validationFunction == null)
            {
                throw new ArgumentNullException(nameof(validationFunction));
            }

            if (validationFunction == null)
            {
                throw new ArgumentNullException(nameof(validationFunction));
            }

            var validator = new SimpleValidator(validationFunction, validationData);

            if (isCustomPropertyValidation)
            {
                // Returning here keeps the validator in exactly one map.
                customValidations[new CustomIdentifier(objectType, propertyName)] = validator;

                return;
            }

            validations[new PropertyIdentifier(objectType, propertyName)] = validator;
        }

        /// <summary>
        /// Replaces any validator stored for the same object Identifier and property path. Unlike
        /// the string overload, null validation data is rejected here.
        /// </summary>
        public void AddValidator(IPropertyObject propObject, IProperty property, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction, IReadOnlyDictionary<string, object> validationData)
        {
            if (propObject == null)
            {
                throw new ArgumentNullException(nameof(propObject));
            }

            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (validationFunction == null)
            {
                throw new ArgumentNullException(nameof(validationFunction));
            }

            if (validationData == null)
            {
                throw new ArgumentNullException(nameof(validationData));
            }

            validations[new PropertyIdentifier(propObject, property)] = new SimpleValidator(validationFunction, validationData);
        }

        /// <summary>
        /// Returns the same shared instance on every call, not a new one.
        /// </summary>
        public IValidator CreateEmptyValidator()
        {
            return emptyValidator;
        }

        /// <summary>
        /// The validator gets an empty read-only data dictionary, so the one-argument Validate
        /// passes the delegate an empty dictionary rather than null.
        /// </summary>
        public IValidator CreateValidator(Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction)
        {
            return new SimpleValidator(validationFunction, new ReadOnlyDictionary<string, object>(new Dictionary<string, object>()));
        }

        /// <summary>
        /// If a Type entry can be read as a string, the function named Type + "Validate" is looked
        /// up in the global script table; for example, Type "Range" looks up "RangeValidate", and
        /// an empty Type looks up "Validate". With no Type entry, the first entry's value becomes
        /// the script function of a CustomValidator.
        /// </summary>
        public IValidator CreateValidator(IReadOnlyDictionary<string, object> validationData)
        {
            if (validationData.TryGetValue(TypePropertyName, out string CustomScriptName))
            {
                var functionName = string.IsNullOrEmpty(CustomScriptName) ? ValidationName : CustomScriptName + ValidationName;

                // The value found under functionName is handed to Validator, which turns it into a
                // delegate and caches that delegate by the same name.
                return new Validator(scriptService.GetGlobal(string.Empty)[functionName], validationData);
            }

            return new CustomValidator(validationData);
        }

        /// <summary>
        /// Returns null, not an empty sequence, for a type that was never initialized. The lookup
        /// is case-sensitive, unlike the validator maps.
        /// </summary>
        public IEnumerable<string> GetSimulationValidationProperty(string type)
        {
            simulationValiationProperties.TryGetValue(type, out var properties);

            return properties;
        }

        /// <summary>
        /// Gets the validation.
        /// </summary>
        /// <returns>The validation.</returns>
        /// <param name="propObject">Property object.</param>
        /// <param name="property">Property.</param>
        public IValidator GetValidator(IPropertyObject propObject, IProperty property)
        {
            // Building the key throws ArgumentNullException if either argument is null; an unknown
            // key yields null rather than the empty validator.
            if (validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                return validation;
            }

            return null;
        }

        /// <summary>
        /// Searches only the custom map, so validators added under the same strings without the
        /// custom flag are not found.
        /// </summary>
        public IValidator GetValidator(string type, string property)
        {
            if (customValidations.TryGetValue(new CustomIdentifier(type, property), out var validation))
            {
                return validation;
            }

            return null;
        }

        /// <summary>
        /// Only the first call for a type can run the script's GetSimulationValidationProperties;
        /// later calls keep the stored list. script is dynamic, so ContainsKey and Invoke are bound
        /// at run time.
        /// </summary>
        public void InitializeSimulationValidationProperties(string type, dynamic script)
        {
            if (!simulationValiationProperties.ContainsKey(type) && script.ContainsKey("GetSimulationValidationProperties"))
            {
                simulationValiationProperties[type] = script.Invoke("GetSimulationValidationProperties").ToValue<List<string>>();
            }
        }

        /// <summary>
        /// Unlike the script overload, this always replaces the stored entry, keeping the given
        /// sequence reference as is.
        /// </summary>
        public void InitializeSimulationValidationProperties(string type, IEnumerable<string> properties)
        {
            simulationValiationProperties[type] = properties;
        }

        /// <summary>
        /// Validate the specified propObject, property and value.
        /// </summary>
        /// <returns>The validate.</returns>
        /// <param name="propObject">Property object.</param>
        /// <param name="property">Property.</param>
        /// <param name="value">Value.</param>
        public IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value)
        {
            // No registered validator means no errors: an empty sequence is returned, never null.
            if (!validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            return validation.Validate(value);
        }

        /// <summary>
        /// The passed validator is stored only if the key is free, so an existing registration is
        /// kept, yet the passed validator is the one that runs. A null validator registers nothing
        /// and yields no errors.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value, IValidator validator)
        {
            if (validator == null)
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            if (!validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                validations[new PropertyIdentifier(propObject, property)] = validator;
            }

            return validator.Validate(value);
        }

        /// <summary>
        /// The caller's parameters replace the stored data for this call rather than being merged;
        /// ValidateWithParameters does the merging. CustomValidator and EmptyValidator ignore them.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value, IReadOnlyDictionary<string, object> parameters)
        {
            if (!validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            return validation.Validate(value, parameters);
        }

        /// <summary>
        /// Follows the same rule as the four-argument validator overload: store the validator if
        /// the key is free, then run the passed one with the caller's parameters.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value, IReadOnlyDictionary<string, object> parameters, IValidator validator)
        {
            if (validator == null)
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            if (!validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                validations[new PropertyIdentifier(propObject, property)] = validator;
            }

            return validator.Validate(value, parameters);
        }

        /// <summary>
        /// String keys are looked up only in the custom map.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(string type, string property, object value)
        {
            if (!customValidations.TryGetValue(new CustomIdentifier(type, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            return validation.Validate(value);
        }

        /// <summary>
        /// The key is the service's invariant string form, so two service objects whose text
        /// matches, ignoring case, share a validator.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(IServiceBase propObject, string property, object value)
        {
            if (!serviceValidations.TryGetValue(new ServiceIdentifier(propObject, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            return validation.Validate(value);
        }

        /// <summary>
        /// Hands the work to the token's ValidateBlock; no registry lookup takes place.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(IToken token)
        {
            return token.ValidateBlock();
        }

        public IEnumerable<ErrorIdentifier> Validate(string type, string property, object value, IReadOnlyDictionary<string, object> parameters)
        {
            if (!customValidations.TryGetValue(new CustomIdentifier(type, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            return validation.Validate(value, parameters);
        }

        /// <summary>
        /// Stores the validator in the custom map if the type/property pair is free, then runs the
        /// passed validator.
        /// </summary>
        public IEnumerable<ErrorIdentifier> Validate(string type, string property, object value, IReadOnlyDictionary<string, object> parameters, IValidator validator)
        {
            if (validator == null)
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            if (!customValidations.TryGetValue(new CustomIdentifier(type, property), out var validation))
            {
                customValidations[new CustomIdentifier(type, property)] = validator;
            }

            return validator.Validate(value, parameters);
        }

        public IEnumerable<ErrorIdentifier> Validate(IServiceBase propObject, string property, object value, IReadOnlyDictionary<string, object> parameters)
        {
            if (!serviceValidations.TryGetValue(new ServiceIdentifier(propObject, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            return validation.Validate(value, parameters);
        }

        /// <summary>
        /// Copies the stored validator's parameters and adds the caller's into a new dictionary;
        /// for example, stored {Min: 1} and caller {Max: 5} give {Min: 1, Max: 5}. Dictionary.Add
        /// throws ArgumentException when a caller key matches a stored one exactly, so callers can
        /// add keys but not override them. If the stored validator has no parameters, as with
        /// CustomValidator, the caller's parameters are dropped and null is passed.
        /// </summary>
        public IEnumerable<ErrorIdentifier> ValidateWithParameters(IPropertyObject propObject, IProperty property, object value, IReadOnlyDictionary<string, object> parameters)
        {
            if (!validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            IReadOnlyDictionary<string, object> validationData = validation.ValidationParameters;

            if (validation.ValidationParameters != null)
            {
                var dict = new Dictionary<string, object>();

                foreach (var kvp in validation.ValidationParameters)
                {
                    dict.Add(kvp.Key, kvp.Value);
                }

                if (parameters != null)
                {
                    foreach (var kvp in parameters)
                    {
                        dict.Add(kvp.Key, kvp.Value);
                    }
                }

                validationData = new ReadOnlyDictionary<string, object>(dict);
            }

            return validation.Validate(value, validationData);
        }

        /// <summary>
        /// Stores the validator if the key is free, but then runs whatever is stored under the key,
        /// unlike the Validate overloads, which run the passed validator.
        /// </summary>
        public IEnumerable<ErrorIdentifier> ValidateWithParameters(IPropertyObject propObject, IProperty property, object value, IReadOnlyDictionary<string, object> parameters, IValidator validator)
        {
            if (validator == null)
            {
                return Enumerable.Empty<ErrorIdentifier>();
            }

            if (!validations.TryGetValue(new PropertyIdentifier(propObject, property), out var validation))
            {
                validations[new PropertyIdentifier(propObject, property)] = validator;
            }

            return ValidateWithParameters(propObject, property, value, parameters);
        }

        /// <summary>
        /// Builds the validator from data alone through CreateValidator, so this path yields either
        /// a script-backed Validator or a CustomValidator. The null checks run inside Task.Run, so
        /// their exceptions surface in this async void continuation and not to whoever raised the
        /// event.
        /// </summary>
        private async void AddBehavior(ValidationAddedEvent e)
        {
            await Task.Run(() =>
            {
                if (e.PropertyObject == null)
                {
                    throw new ArgumentNullException("PropertyObject");
                }

                if (e.Property == null)
                {
                    throw new ArgumentNullException("Property");
                }

                if (e.ValidationData == null)
                {
                    throw new ArgumentNullException("ValidationData");
                }

                validations[new PropertyIdentifier(e.PropertyObject, e.Property)] = CreateValidator(e.ValidationData);
            });
        }

        /// <summary>
        /// Stores a delegate validator in the custom map under the same case-insensitive key rules
        /// as AddValidator with the custom flag.
        /// </summary>
        private async void AddBehavior(CustomValidationAddedEvent e)
        {
            await Task.Run(() =>
            {
                if (e.Type == null)
                {
                    throw new ArgumentNullException("Type");
                }

                if (e.Property == null)
                {
                    throw new ArgumentNullException("Property");
                }

                if (e.ValidationFunc == null)
                {
                    throw new ArgumentNullException("ValidationFunc");
                }

                if (e.ValidationData == null)
                {
                    throw new ArgumentNullException("ValidationData");
                }

                customValidations[new CustomIdentifier(e.Type, e.Property)] = new SimpleValidator(e.ValidationFunc, e.ValidationData);
            });
        }

        /// <summary>
        /// Goes into the same map as ValidationAddedEvent, but the event carries a ready delegate
        /// instead of script data.
        /// </summary>
        private async void AddBehavior(DeviceValidationAddedEvent e)
        {
            await Task.Run(() =>
            {
                if (e.PropertyObject == null)
                {
                    throw new ArgumentNullException("PropertyObject");
                }

                if (e.Property == null)
                {
                    throw new ArgumentNullException("Property");
                }

                if (e.ValidationFunc == null)
                {
                    throw new ArgumentNullException("ValidationFunc");
                }

                if (e.ValidationData == null)
                {
                    throw new ArgumentNullException("ValidationData");
                }

                validations[new PropertyIdentifier(e.PropertyObject, e.Property)] = new SimpleValidator(e.ValidationFunc, e.ValidationData);
            });
        }

        /// <summary>
        /// The only code that writes to the service map.
        /// </summary>
        private async void AddBehavior(ServiceValidationAddedEvent e)
        {
            await Task.Run(() =>
            {
                if (e.ServiceObject == null)
                {
                    throw new ArgumentNullException("ServiceObject");
                }

                if (e.Property == null)
                {
                    throw new ArgumentNullException("Property");
                }

                if (e.ValidationFunc == null)
                {
                    throw new ArgumentNullException("ValidationFunc");
                }

                if (e.ValidationData == null)
                {
                    throw new ArgumentNullException("ValidationData");
                }

                serviceValidations[new ServiceIdentifier(e.ServiceObject, e.Property)] = new SimpleValidator(e.ValidationFunc, e.ValidationData);
            });
        }

        /// <summary>
        /// Empties all three validator maps; the simulation property lists and Validator's static
        /// delegate cache are left untouched.
        /// </summary>
        private void ClearBehaviors()
        {
            validations.Clear();
            customValidations.Clear();
            serviceValidations.Clear();
        }

        /// <summary>
        /// Custom identifier,
        /// </summary>
        internal struct CustomIdentifier : IEquatable<CustomIdentifier>
        {
            /// <summary>
            /// Rejects null but accepts empty strings, unlike PropertyIdentifier's string
            /// constructor.
            /// </summary>
            public CustomIdentifier(string type, string property)
            {
                if (type == null)
                {
                    throw new ArgumentNullException(nameof(type));
                }

                if (property == null)
                {
                    throw new ArgumentNullException(nameof(property));
                }

                Type = type;
                Property = property;
            }

            private string Property { get; }

            private string Type { get; }

            public static bool operator !=(CustomIdentifier left, CustomIdentifier right)
            {
                return !(left == right);
            }

            public static bool operator ==(CustomIdentifier left, CustomIdentifier right)
            {
                // For an IEquatable struct the default comparer ends in Equals(CustomIdentifier),
                // so all equality paths share one rule.
                return EqualityComparer<CustomIdentifier>.Default.Equals(left, right);
            }

            public override bool Equals(object obj)
            {
                if (!(obj is CustomIdentifier))
                {
                    return false;
                }

                return EqualityComparer<CustomIdentifier>.Default.Equals(this, (CustomIdentifier)obj);
            }

            public bool Equals(CustomIdentifier other)
            {
                // Ordinal and case-insensitive, so type "Button" with property "Text" equals
                // "button" with "TEXT".
                return string.Equals(Type, other.Type, StringComparison.OrdinalIgnoreCase) && string.Equals(Property, other.Property, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                // Hashes with the same case-insensitive comparer that Equals uses, so keys that
                // compare equal hash equal.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(Type.EmptyStringIfDefault()) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Property.EmptyStringIfDefault());
            }

            public override string ToString()
            {
                return FormattableString.Invariant($"{Type.EmptyStringIfDefault()}:{Property.EmptyStringIfDefault()}");
            }
        }

        /// <summary>
        /// Property identifier.
        /// </summary>
        internal struct PropertyIdentifier : IEquatable<PropertyIdentifier>
        {
            /// <summary>
            /// Kept so the dotted path can be computed on first use; null when the path was given
            /// as a string.
            /// </summary>
            private IProperty _property;

            private string _propertyPath;

            public PropertyIdentifier(IPropertyObject propertyObject, IProperty property)
            {
                if (propertyObject == null)
                {
                    throw new ArgumentNullException(nameof(propertyObject));
                }

                if (property == null)
                {
                    throw new ArgumentNullException(nameof(property));
                }

                _property = property;
                _propertyPath = null;
                // Type comes from the object's Identifier, so objects sharing an Identifier share
                // validators for the same property path.
                Type = propertyObject.Identifier;
            }

            /// <summary>
            /// The property string is used as the path itself, without the ancestor walk
            /// SetPropertyPath does.
            /// </summary>
            public PropertyIdentifier(string propertyObjectType, string property)
            {
                if (string.IsNullOrEmpty(propertyObjectType))
                {
                    throw new ArgumentNullException(nameof(propertyObjectType));
                }

                if (string.IsNullOrEmpty(property))
                {
                    throw new ArgumentNullException(nameof(property));
                }

                _property = null;
                _propertyPath = property;
                Type = propertyObjectType;
            }

            /// <summary>
            /// For identifiers built from an IProperty, the path is computed on first read from the
            /// stored property.
            /// </summary>
            private string PropertyPath
            {
                get
                {
                    if (string.IsNullOrEmpty(_propertyPath))
                    {
                        SetPropertyPath(_property);
                    }

                    return _propertyPath;
                }
            }

            private string Type { get; }

            public static bool operator !=(PropertyIdentifier left, PropertyIdentifier right)
            {
                return !(left == right);
            }

            public static bool operator ==(PropertyIdentifier left, PropertyIdentifier right)
            {
                return EqualityComparer<PropertyIdentifier>.Default.Equals(left, right);
            }

            public override bool Equals(object obj)
            {
                if (!(obj is PropertyIdentifier))
                {
                    return false;
                }

                return EqualityComparer<PropertyIdentifier>.Default.Equals(this, (PropertyIdentifier)obj);
            }

            public bool Equals(PropertyIdentifier other)
            {
                // Reading PropertyPath here triggers the path computation, so equality compares
                // object Identifier and dotted path, ignoring case.
                return string.Equals(Type, other.Type, StringComparison.OrdinalIgnoreCase) && string.Equals(PropertyPath, other.PropertyPath, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                // Reading PropertyPath here can also trigger the ancestor walk, so hashing a key
                // costs as much as building its path.
                return StringComparer.OrdinalIgnoreCase.GetHashCode(Type.EmptyStringIfDefault()) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(PropertyPath.EmptyStringIfDefault());
            }

            public override string ToString()
            {
                return FormattableString.Invariant($"{Type.EmptyStringIfDefault()}:{PropertyPath.EmptyStringIfDefault()}");
            }

            /// <summary>
            /// Walks AncestorsAndSelf, drops each node whose parent's Type is "List" or
            /// "StructList", joins the remaining names with dots in the order yielded, and trims
            /// leading dots. For example, if the chain comes root first as Root, Items (a List),
            /// item0, Color, then item0 is dropped and the path is Root.Items.Color. A node with no
            /// parent is always kept.
            /// </summary>
            private void SetPropertyPath(IProperty property)
            {
                if (string.IsNullOrEmpty(_propertyPath) && property != null)
                {
                    _propertyPath = property.AncestorsAndSelf().Where(x => x.Parent?.Type.EmptyStringIfDefault() != "StructList" && x.Parent?.Type.EmptyStringIfDefault() != "List").Select(x => x.Name).Aggregate((s, ss) => FormattableString.Invariant($"{s}.{ss}")).TrimStart(".".ToCharArray());
                }
            }
        }

        /// <summary>
        /// Service identifier,
        /// </summary>
        internal struct ServiceIdentifier : IEquatable<ServiceIdentifier>
        {
            /// <summary>
            /// Convert.ToString with the invariant culture uses the object's own ToString, which
            /// for a type without an override is its full type name.
            /// </summary>
            public ServiceIdentifier(IServiceBase service, string property)
            {
                if (service == null)
                {
                    throw new ArgumentNullException(nameof(service));
                }

                if (property == null)
                {
                    throw new ArgumentNullException(nameof(property));
                }

                Type = Convert.ToString(service, System.Globalization.CultureInfo.InvariantCulture);
                Property = property;
            }

            private string Property { get; }

            private string Type { get; }

            public static bool operator !=(ServiceIdentifier left, ServiceIdentifier right)
            {
                return !(left == right);
            }

            public static bool operator ==(ServiceIdentifier left, ServiceIdentifier right)
            {
                return EqualityComparer<ServiceIdentifier>.Default.Equals(left, right);
            }

            public override bool Equals(object obj)
            {
                if (!(obj is ServiceIdentifier))
                {
                    return false;
                }

                return EqualityComparer<ServiceIdentifier>.Default.Equals(this, (ServiceIdentifier)obj);
            }

            public bool Equals(ServiceIdentifier other)
            {
                return string.Equals(Type, other.Type, StringComparison.OrdinalIgnoreCase) && string.Equals(Property, other.Property, StringComparison.OrdinalIgnoreCase);
            }

            public override int GetHashCode()
            {
                return StringComparer.OrdinalIgnoreCase.GetHashCode(Type.EmptyStringIfDefault()) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Property.EmptyStringIfDefault());
            }

            public override string ToString()
            {
                return FormattableString.Invariant($"{Type.EmptyStringIfDefault()}:{Property.EmptyStringIfDefault()}");
            }
        }

        /// <summary>
        /// Stores the first data entry's value in a new Lua table under the member "Validation" and
        /// calls it with the value alone. The data must hold at least one entry, since First throws
        /// on an empty sequence; any further entries are ignored.
        /// </summary>
        private class CustomValidator : IValidator
        {
            private IScriptTable validateFunction;
  
            public CustomValidator(IReadOnlyDictionary<string, object> script)
            {
                IScriptTable luaTable = NeoLuaHelper.CreateTable();
                luaTable.SetMemberValue("Validation", script.First().Value);
                validateFunction = luaTable;
            }

            /// <summary>
            /// Null here makes ValidationParameters-based merging in ValidateWithParameters pass
            /// null for this validator.
            /// </summary>
            public IReadOnlyDictionary<string, object> ValidationParameters => null;

            public IEnumerable<ErrorIdentifier> Validate(object value)
            {
                var errors = validateFunction.Invoke("Validation", new[] { value });
                return errors.ToValue<IEnumerable<ErrorIdentifier>>();
            }

            /// <summary>
            /// The parameters are ignored; the script function receives only the value.
            /// </summary>
            public IEnumerable<ErrorIdentifier> Validate(object value, IReadOnlyDictionary<string, object> validationParamter)
            {
                return Validate(value);
            }
        }

        /// <summary>
        /// Both Validate overloads return the same empty list instance, while ValidationParameters
        /// builds a new empty dictionary on every read.
        /// </summary>
        private class EmptyValidator : IValidator
        {
            public IEnumerable<ErrorIdentifier> emptyErrors = new List<ErrorIdentifier>();

            public IReadOnlyDictionary<string, object> ValidationParameters => new ReadOnlyDictionary<string, object>(new Dictionary<string, object>());

            public IEnumerable<ErrorIdentifier> Validate(object value)
            {
                return emptyErrors;
            }

            public IEnumerable<ErrorIdentifier> Validate(object value, IReadOnlyDictionary<string, object> validationParameter)
            {
                return emptyErrors;
            }
        }

        /// <summary>
        /// Runs the delegate with the stored data, or with the caller's parameters in the
        /// two-argument overload. A null delegate or a null result yields a new empty list.
        /// </summary>
        private class SimpleValidator : IValidator
        {
            public SimpleValidator(Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> func, IReadOnlyDictionary<string, object> validationData)
            {
                ValidationFunc = func;
                ValidationData = validationData;
            }

            public IReadOnlyDictionary<string, object> ValidationParameters => ValidationData;

            private IReadOnlyDictionary<string, object> ValidationData { get; }

            private Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> ValidationFunc { get; }

            public IEnumerable<ErrorIdentifier> Validate(object value)
            {
                return ValidationFunc?.Invoke(value, ValidationData) ?? new List<ErrorIdentifier>();
            }

            public IEnumerable<ErrorIdentifier> Validate(object value, IReadOnlyDictionary<string, object> validationParamter)
            {
                return ValidationFunc?.Invoke(value, validationParamter) ?? new List<ErrorIdentifier>();
            }
        }

        /// <summary>
        /// Turns a script value into a delegate once per function name and shares it across all
        /// instances through a static cache, locked on the cache itself.
        /// </summary>
        private class Validator : IValidator
        {
            private static readonly Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validateFunctions;

            static Validator()
            {
                validateFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            }

            public Validator(IScriptTable script, IReadOnlyDictionary<string, object> validationParameters)
            {
                // Uses the same naming rule as CreateValidator: Type "X" gives "XValidate", and no
                // Type gives "Validate".
                if (validationParameters.TryGetValue(TypePropertyName, out string customScriptName))
                {
                    FunctionName = customScriptName + ValidationName;
                }
                else
                {
                    FunctionName = ValidationName;
                }

                // Every key equal to "Type", ignoring case, is removed, so the stored parameters
                // the script sees through the one-argument Validate never include it.
                ValidationParameters = new ReadOnlyDictionary<string, object>(validationParameters.Where(x => !string.Equals(x.Key, TypePropertyName, StringComparison.OrdinalIgnoreCase)).ToDictionary(x => x.Key, x => x.Value));

                // The cache is keyed by function name alone, so a later Validator with the same
                // name reuses the first delegate even when given a different script value.
                lock (validateFunctions)
                {
                    if (validateFunctions.TryGetValue(FunctionName, out var function))
                    {
                        ValidateFunction = function;

                        return;
                    }

                    // On a miss, the script value is stored in a fresh Lua table under the
                    // function name and invoked with no arguments. Its result is converted to the
                    // delegate, so the script value acts as a factory that returns the real
                    // validation function.
                    IScriptTable luaTable = NeoLuaHelper.CreateTable();
                    luaTable.SetMemberValue(FunctionName, script.ToValue());
                    var validationFunction = luaTable.Invoke(FunctionName).ToValue<Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
                    validateFunctions[FunctionName] = validationFunction;
                    ValidateFunction = validationFunction;
                }
            }

            public IReadOnlyDictionary<string, object> ValidationParameters { get; }

            private string FunctionName { get; }

            private Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> ValidateFunction { get; }

            public IEnumerable<ErrorIdentifier> Validate(object value)
            {
                return ValidateFunction?.Invoke(value, ValidationParameters) ?? new List<ErrorIdentifier>();
            }

            /// <summary>
            /// The caller's parameters replace the stored ones for this call; the stored
            /// parameters, with Type removed, are used only by the one-argument overload.
            /// </summary>
            public IEnumerable<ErrorIdentifier> Validate(object value, IReadOnlyDictionary<string, object> validationParamter)
            {
                return ValidateFunction?.Invoke(value, validationParamter) ?? new List<ErrorIdentifier>();
            }
        }
    }
}
