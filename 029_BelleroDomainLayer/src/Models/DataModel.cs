/*
 * Base for non-graphic data models that keeps a property collection and turns its change and error
 * notifications into this model's validation results and published events. The constructor hooks
 * OnEachPropertyChanged and Properties_NotifyError onto the collection. CleanUp, reached through
 * Dispose, unhooks them, disposes the collection and sets Properties to null. The script accessor,
 * event publisher and name validator are static, so every instance shares them, and each
 * construction replaces the accessor and publisher with the ones it was given. Property writes go
 * through PreviewPropertyChanged, which lets any PropertyChangedCancelEvent handler veto them.
 * Validation runs per property name through ValidateProperty and UpdateValidationResults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.Logging;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using System.Reflection;
using System.Windows;
using System.ComponentModel;
using Bellero.SharedInterfaces.Extensions;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models
{
    /// <summary>
    /// DataModel data object
    /// </summary>
    [Serializable]
    // ReSharper disable once FlagArgument
    internal abstract class DataModel : ModelBase, IDataModel
    {
        /// <summary>
        /// Shared by all instances; set by the first constructor that gets a non-null result, or
        /// lazily by ValidateNameFunc.
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> validateNameFunc;
        /// <summary>
        /// Static, so the service given to the most recently constructed instance is the one every
        /// instance sees through ScriptAccessor.
        /// </summary>
        protected static volatile IScriptAccessService scriptAccessor;
        private static volatile IEventPublisher eventPublisher;

        private string name;

        private ObservableCollection<IPropertyObject> propertyObjects;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataModel"/> class.
        /// </summary>
        internal DataModel(IScriptAccessService scriptService, IEventPublisher publisher) :
            this(new PropertyCollection(), scriptService, publisher)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataModel"/> class.
        /// </summary>
        internal DataModel(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher) :
            this(new DataModelPropertyCollection(defaults), scriptService, publisher)
        {
        }

        internal DataModel(IPropertyCollection properties, IScriptAccessService scriptService, IEventPublisher publisher)
        {
            NameSupported = true;
            Properties = properties;
            Properties.Defaults = new List<IProperty>();

            Properties.GetPropertyObject = () => this;
            // Both handlers are removed again in CleanUp; until then the collection's event lists
            // keep a reference to this model.
            Properties.PropertyChanged += OnEachPropertyChanged;
            Properties.NotifyError += Properties_NotifyError;
            PropertyObjects = new ObservableCollection<IPropertyObject>();
            scriptAccessor = scriptService;
            eventPublisher = publisher;
            // Built from the script function named here only when no instance has built it yet.
            validateNameFunc = validateNameFunc ?? ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfNonGraphicObject");
        }

        protected void DisposePropertyNotifyError()
        {
            Properties.NotifyError -= Properties_NotifyError;
        }

        /// <summary>
        /// Turns one property's error notification into feedback items keyed by the property's full
        /// name and replaces that name's validation results with them. Senders that are not
        /// IProperty, or identifiers that are not ErrorIdentifier, are ignored.
        /// </summary>
        private void Properties_NotifyError(object sender, ErrorIdentifierArgs e)
        {
            var property = sender as IProperty;
            if (property != null)
            {
                var errorIdent = e.errorIdentifier as ErrorIdentifier;
                var errors = new List<IFeedbackItem>();
                var fullName = PropertyExtensions.GetFullName(property);
                if (errorIdent != null)
                {

                    // An empty message key means re-report: every stored error for this name is
                    // rebuilt at Critical level with its own message key.
                    if (string.IsNullOrEmpty(errorIdent.ErrorMessageKey))
                    {
                        var errs = GetErrors(fullName)?.OfType<IFeedbackItem>();
                        errs?.ForEach(x => errors.Add(CreateFeedbackItem(fullName, new ErrorIdentifier(ErrorLevels.Critical, x?.Identifier?.ErrorMessageKey))));
                    }
                    else
                    {
                        // A hidden property reports only Critical errors; for it, any other level
                        // leaves the list empty, so the update below receives an empty list for
                        // that name.
                        if (!property.Hidden || errorIdent.Level == ErrorLevels.Critical)
                        {
                            errors.Add(CreateFeedbackItem(fullName, errorIdent));
                        }
                    }

                    UpdateValidationResults(fullName, errors, true);
                }
            }

        }

        /// <inheritdoc/>
        [field: NonSerialized]
        public event EventHandler<DataModelNameChangedEventArgs> NameChanged;

        /// <inheritdoc/>
        [field: NonSerialized]
        public event EventHandler<PropertyChangedCancelEventArgs> PropertyChangedCancelEvent;

        /// <inheritdoc/>
        public virtual int ModelId => default(int);
        /// <inheritdoc/>
        public bool NameSupported { get; set; }
        /// <inheritdoc/>
        internal virtual string ModelName => null;
        /// <summary>
        /// Gets the event publisher.
        /// </summary>
        protected override IEventPublisher EventPublisher => eventPublisher;
        protected IScriptAccessService ScriptAccessor => scriptAccessor;
        /// <inheritdoc/>
        public string BaseType { get; set; }

        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                // If Type is null or names no member of the enum, TryParse fails and the default
                // enum value is returned.
                FeedbackItemType chainType;
                Enum.TryParse(Type, out chainType);
                return chainType;
            }
        }
        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        public virtual string Identifier => Type;

        public virtual bool IsValidName { get; set; }
        /// <inheritdoc/>
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Captured before SetProperty overwrites the field; OldVaue is updated even when
                // the new value equals the old one.
                string oldName = name;
                OldVaue = name;
                // Only a real change publishes PropertyObjectNameChanged and then raises
                // NameChanged, in that order, both carrying the previous name.
                if (SetProperty(ref name, value, nameof(Name)))
                {
                    EventPublisher.Publish(new PropertyObjectNameChanged(new PropertyObjectNameChangedArgs(this, oldName)));
                    OnNameChanged(oldName, name);
                }
            }
        }

        private string oldValue;
        public string OldVaue { get => oldValue; set => oldValue = value; }

        /// <inheritdoc/>
        public IPropertyObject Parent { get; set; }
        /// <inheritdoc/>
        public string PresentationType { get; set; }
        /// <inheritdoc/>
        public IPropertyCollection Properties { get; protected set; }
        /// <inheritdoc/>
        public ObservableCollection<IPropertyObject> PropertyObjects { get => propertyObjects; set => propertyObjects = value; }
        /// <inheritdoc/>
        public virtual object Script { get; }
        /// <inheritdoc/>
        public virtual string Theme { get; set; }
        /// <inheritdoc/>
        public virtual string Type { get; set; }

        /// <summary>
        /// Gets the validation targets.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Get code only")]
        public override IEnumerable<IValidate> ValidateTargets
        {
            // Child objects come first, then properties; Union drops any object that appears in
            // both.
            get { return PropertyObjects.OfType<IValidate>().Union(Properties.OfType<IValidate>()); }
        }

        /// <summary>
        /// Gets the validate name func.
        /// </summary>
        /// <value>
        /// The validate name func.
        /// </value>
        protected static Func<string, IEnumerable<ErrorIdentifier>> ValidateNameFunc
        {
            get
            {
                // Fallback for when the constructor obtained no function; retried on each read
                // until one is returned.
                if (validateNameFunc == null)
                {
                    validateNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfNonGraphicObject");
                }
                return validateNameFunc;
            }
        }

        /// <inheritdoc/>
        public void Add(IPropertyObject model)
        {
        }

        /// <inheritdoc/>
        public override void ClearAllErrors()
        {
            // Every entry, whatever its level, is announced as cleared before it is removed.
            var allFeedback = errors.Values.SelectMany(err => err);
            // Publishing must come before Clear because SelectMany is deferred and reads
            // errors.Values only when enumerated.
            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(allFeedback));
            errors.Clear();
        }

        /// <inheritdoc/>
        public virtual IDictionary<string, object> GetSaveDictionary()
        {
            // Virtual; the base implementation supplies no dictionary.
            return null;
        }

        /// <inheritdoc/>
        public virtual void Insert(int index, IPropertyObject model)
        {
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Protected method, sub classes override this method.")]
        public virtual void SetProperties(IPropertyCollection collection)
        {
            // A null collection is ignored; otherwise each property is appended to Properties in
            // enumeration order, with no duplicate check here.
            if (collection == null) return;
            foreach (var propery in collection)
            {
                Properties.Add(propery);
            }
        }

        /// <summary>
        /// Checks if property validation can be skipped 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected override bool CanSkipValidation(string propertyName)
        {
            // Returns true when validation of this name may be skipped; an empty name always
            // skips.
            if (string.IsNullOrEmpty(propertyName))
            {
                return true;
            }
            // Dotted names address nested properties, e.g. "Font.Size" is looked up as the path
            // Font then Size.
            var property = Properties?.GetProperty(propertyName.Split('.'));
            if (property != null)
            {
                // A known property is skipped while its value equals its default and is validated
                // once it differs.
                return property.Value.IsSame(PropertyExtensions.DefaultOf(this, property)?.Value);
            }
            // Names not in the collection are validated only when listed in validatePropertyList,
            // which UpdateErrorsOnIdChanged adds to.
            return !validatePropertyList.Contains(propertyName);
        }

        /// <summary>
        /// CallerMemberName lets a property getter call this with no argument and read the entry
        /// named after itself; after CleanUp it returns default(T).
        /// </summary>
        protected T GetPropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            if (Properties == null)
            {
                return default(T);
            }
            return (T)Properties[propertyName];
        }

        /// <summary>
        /// Returns a deferred action that fills errs for the given property; ValidateProperty
        /// builds and runs it at once, and overriding it changes how property errors are gathered.
        /// </summary>
        protected virtual Action GetUpdateErrors(List<IFeedbackItem> errs, IProperty validateProperty)
        {
            return () =>
            {
                UpdatePropertyErrors(this, errs, validateProperty);
            };
        }

        /// <summary>
        /// Called when [name changed].
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        protected void OnNameChanged(string oldName, string newName)
        {
            NameChanged?.Invoke(this, new DataModelNameChangedEventArgs(oldName, newName));
        }

        /// <inheritdoc/>
        protected override bool OnSimulationValidation()
        {
            // Validator supplies the property names to check for this Type; with no validator or
            // no list, nothing is revalidated and the current HasErrors is returned.
            var propertyNameList = Validator?.GetSimulationValidationProperty(Type);
            if (propertyNameList != null)
            {
                foreach (var propertyName in propertyNameList)
                {
                    UpdateValidationResults(propertyName, ValidateProperty(propertyName), true);
                }
            }

            return HasErrors;
        }

        /// <inheritdoc/>
        protected override bool PreviewPropertyChanged<TPropertyType>(string propertyName, TPropertyType value)
        {
            // Handlers run one at a time on a shared args object, and the first to set Cancel
            // stops the loop, so later handlers never see the change. Returns true when the change
            // may proceed.
            var cancelChange = false;
            var cc = PropertyChangedCancelEvent;
            if (cc != null)
            {
                var cancelChangeArgs = new PropertyChangedCancelEventArgs(propertyName, value);
                foreach (var @delegate in cc.GetInvocationList())
                {
                    // DynamicInvoke wraps any handler exception in TargetInvocationException.
                    @delegate.DynamicInvoke(this, cancelChangeArgs);
                    if (cancelChangeArgs.Cancel)
                    {
                        cancelChange = true;
                        break;
                    }
                }
            }
            return !cancelChange;
        }

        /// <summary>
        /// Set global property definition.
        /// </summary>
        /// <param name="table"></param>
        protected void SetGlobalScript(IScriptTable table)
        {
            // Without a script accessor the table is left unchanged.
            if (ScriptAccessor == null)
            {
                return;
            }
            IScriptTable globalTable = ScriptAccessor.GetGlobal(string.Empty);
            // The global function name is the model Type plus a suffix, e.g. Type "X" looks up
            // "XGlobalPropertyDefinition"; its result is copied into table under the same key.
            if (globalTable.ContainsKey(this.Type + "GlobalPropertyDefinition"))
            {
                IScriptTable def = globalTable.Invoke(this.Type + "GlobalPropertyDefinition");
                if (def != null)
                {
                    // Table results are stored in wrapped form, anything else as a plain value.
                    if (def.IsTable())
                    {
                        table.SetMemberValue(this.Type + "GlobalPropertyDefinition", def.GetWrappedTable());
                    }
                    else
                    {
                        table.SetMemberValue(this.Type + "GlobalPropertyDefinition", def.ToValue());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value under the caller's member name and revalidates it immediately; a null
        /// error list becomes an empty one, so a list is always passed on for that name.
        /// </summary>
        protected void SetPropertyValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            Properties[propertyName] = value;
            var errorList = ValidateProperty(propertyName);
            UpdateValidationResults(propertyName, errorList ?? new List<IFeedbackItem>(), true);
        }

        /// <summary>
        /// Runs only for positive ids. All errors are cleared and announced as old, Name is
        /// registered for validation and checked, the validate list is rebuilt from the properties,
        /// and the resulting error state is announced as new.
        /// </summary>
        protected void UpdateErrorsOnIdChanged(int id)
        {
            if (id > 0)
            {
                ClearAllErrors();
                var name = "Name";
                // Adding Name here makes CanSkipValidation stop skipping it whenever no property
                // in the collection carries that name.
                validatePropertyList.Add(name);
                var errorList = ValidateProperty(name);
                UpdateValidationResults(name, errorList ?? new List<IFeedbackItem>(), true);
                if (Properties != null && Properties.Any())
                {
                    UpdateValidatePropertyList(Properties);
                }

                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(this.GetErrorsOrEmpty()));
            }
        }

        /// <summary>
        /// Validates the property value.
        /// </summary>
        /// <param name="propertyName">Property to validate</param>
        /// <returns>A list of validation messages.</returns>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // Null or empty names throw ArgumentNullException rather than being skipped.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            var errorList = new List<IFeedbackItem>();
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                // Name is checked by the shared script-provided function against the current Name
                // value.
                errorList.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            var property = Properties?.GetProperty(propertyName.Split('.'));
            if (property != null)
            {
                // For a bound value, the errors already stored under this name replace errorList,
                // including any Name results above. When none are stored, TryGetValue sets it to
                // null, which is why callers coalesce the result.
                if(property.Value is IBinding binding)
                {
                    errors.TryGetValue(propertyName, out errorList);
                } else
                {
                    GetUpdateErrors(errorList, property)();
                }
            }

            // Runs for every name, whether or not a property was found.
            SkipValidation(propertyName);
            return errorList;
        }

        /// <summary>
        /// Eaches the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnEachPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = sender as IProperty;
            if (property != null)
            {
                // IsDefault is recomputed on every change by comparing the value with the default
                // for this property.
                property.IsDefault = property.Value.IsSame(PropertyExtensions.DefaultOf(this, property)?.Value);
            }
            // Only events carrying an actual property name are forwarded; plain
            // PropertyChangedEventArgs yield an empty name and are dropped.
            var propertyName = (e as PropertyChangedWithNameEventArgs)?.ActualPropertyName ?? string.Empty;
            if (!string.IsNullOrEmpty(propertyName))
            {
                OnPropertyChanged(propertyName);
            }
        }

        #region Dispose pattern members

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion //Dispose pattern members

        /// <inheritdoc/>
        public virtual bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Returns false without asking any handler when the value is unchanged; object.Equals
            // treats two nulls as equal. Otherwise the change is previewed under the property's
            // short Name, not its dotted full name, and applied only if no handler cancels.
            if (Equals(property.Value, value))
            {
                return false;
            }
            if (PreviewPropertyChanged(property.Name, value))
            {
                property.Value = value;
                return true;
            }
            return false;
        }

        protected void CleanUp()
        {
            if (Properties != null)
            {
                // Unhooks both handlers before disposing, and nulls Properties so a second call
                // does nothing and GetPropertyValue falls back to default.
                Properties.PropertyChanged -= OnEachPropertyChanged;

                DisposePropertyNotifyError();

                Properties.Dispose();
                Properties = null;
            }
        }



        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Managed cleanup happens only when called through Dispose(); with false, nothing is
            // released here.
            if (disposing)
            {
                CleanUp();

            }
        }
    }
}
