/*
 * Models one configured variable: its name, type, id and folder, plus a property collection that
 * holds address, source, initial value, range, size and similar settings. Property accessors read
 * and write that collection by key and raise change notifications. Full names, data types, sizes,
 * driver values and array state are handed to a per-instance VariableServiceModelHandler. A static
 * table, built once, maps each variable type to default, minimum and maximum text. Validation runs
 * through the DataModel hooks overridden here, and saving and loading go through dictionaries:
 * GetSaveDictionary writes one, and FromDictionary rebuilds the properties from one and then sets
 * the data type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Variable;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Utilities;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.Variable
{
    /// <summary>
    /// Serializable, but the handler field is marked NonSerialized, so a deserialized instance has
    /// no handler until one is assigned; FullName then returns null.
    /// </summary>
    [Serializable]
    internal sealed class Variable : DataModel, IVariableInternal
    {
        /// <summary>
        /// Serves both as the property-collection key that Address reads and writes and as the
        /// change-notification name raised by Address and DeviceAddress, so both accessors notify
        /// under the same name.
        /// </summary>
        private const string DEVICE_ADDRESS_PROPERTY = "DeviceAddress";

        /// <summary>
        /// Static and shared by all instances, and filled once by the static constructor with one
        /// entry per listed variable type. Looking up a type that has no entry throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private static IDictionary<VariableTypes, DefaultMinMax> getters = new Dictionary<VariableTypes, DefaultMinMax>();

        /// <summary>
        /// Gets or sets the validate variable name func.
        /// </summary>
        /// <value>The validate variable name func.</value>
        private static Func<string, IEnumerable<Interface.Models.Validations.ErrorIdentifier>> validateVariableNameFunc;

        /// <summary>
        /// Own folder id, used only while the variable has no parent; otherwise the FolderId getter
        /// returns the parent's folder.
        /// </summary>
        private int _folderId;

        /// <summary>
        /// Cached result of UpdateIsParent, recomputed whenever elements or the UDT type change; a
        /// flip of this value adjusts the handler's count.
        /// </summary>
        private bool _isParent;
        /// <summary>
        /// Created by every constructor and released and set to null in Dispose; most
        /// handler-backed members call it directly and need it to be present.
        /// </summary>
        [NonSerialized]
        private VariableServiceModelHandler _variableServiceModelHandler;

        /// <summary>
        /// Backing field for VariableType; the typed constructors and FromDictionary write it
        /// directly, which skips the setter's default-value, range and size resets.
        /// </summary>
        private VariableTypes _variableType;

        /// <summary>
        /// Child element variables in insertion order; null until the first element is added or
        /// arrays are enabled. The indexer reads it by position, while RemoveArrayElement searches
        /// it by Id.
        /// </summary>
        private List<IVariable> arrayElementIds;

        /// <summary>
        /// Backing field for UdtType: the array or structure type description, null for plain
        /// scalar variables.
        /// </summary>
        private IVariableType arrayType;

        /// <summary>
        /// Device address property object, kept apart from the DeviceAddress entry of the property
        /// collection that Address reads; UpdateDeviceAddressProperties sets it on this variable
        /// and on every child.
        /// </summary>
        private IProperty deviceAddress;

        /// <summary>
        /// Values of zero or below count as not yet saved: ValidateProperty and GetExistingErrors
        /// return early, and UpdateIsParent leaves the handler's count alone.
        /// </summary>
        private int id;

        /// <summary>
        /// Mirror of the InitialValue entry, written by the setter; the getter reads only the
        /// property collection, never this field.
        /// </summary>
        private string initialValue;

        /// <summary>
        /// Set at the end of Dispose; RemoveArrayElement leaves an element in its list while this
        /// flag is true on it.
        /// </summary>
        private bool IsDisposed;

        /// <summary>
        /// Backing field for Name; Clone and GetSaveDictionary read it directly rather than through
        /// the property.
        /// </summary>
        private string name;

        /// <summary>
        /// Factory passed in by the constructors; Clone asks it to create the new instance.
        /// </summary>
        private IVariableFactory variableFactory;

        /// <summary>
        /// Builds the shared getters table. Each entry holds three delegates that return default,
        /// minimum and maximum text. Integer and floating types default to "0" and take their range
        /// from the matching .NET type, so INT maps to short and gives -32768 and 32767.
        /// </summary>
        static Variable()
        {
            // Returns an empty string; it fills the minimum and maximum of entries that have no
            // range.
            Func<string> unusedGetter = () => string.Empty;

            // One shared instance that returns empty text for default, minimum and maximum; it is
            // assigned to STRING, WSTRING and UDT below.
            var wordMinMax = new DefaultMinMax(unusedGetter, unusedGetter, unusedGetter);

            // BOOL defaults to "false", lowercased from Boolean.ToString, and has empty minimum
            // and maximum text.
            getters[VariableTypes.BOOL] = new DefaultMinMax(() => { return false.ToString().ToLowerInvariant(); }, () => { return string.Empty; }, () => { return string.Empty; });
            // Signed and unsigned types of the same width map to one .NET type each: SINT gives
            // -128 to 127, while USINT and BYTE give 0 to 255.
            getters[VariableTypes.SINT] = CreateDefaultMinMax(sbyte.MinValue, sbyte.MaxValue);
            getters[VariableTypes.USINT] = CreateDefaultMinMax(byte.MinValue, byte.MaxValue);
            getters[VariableTypes.BYTE] = CreateDefaultMinMax(byte.MinValue, byte.MaxValue);
            getters[VariableTypes.INT] = CreateDefaultMinMax(short.MinValue, short.MaxValue);
            // DINT, LINT, UDINT/DWORD and ULINT/LWORD follow the same pattern with int, long, uint
            // and ulong limits; for example, the ULINT maximum text is 18446744073709551615.
            getters[VariableTypes.DINT] = CreateDefaultMinMax(int.MinValue, int.MaxValue);
            getters[VariableTypes.LINT] = CreateDefaultMinMax(long.MinValue, long.MaxValue);
            getters[VariableTypes.UINT] = CreateDefaultMinMax(ushort.MinValue, ushort.MaxValue);
            getters[VariableTypes.WORD] = CreateDefaultMinMax(ushort.MinValue, ushort.MaxValue);
            getters[VariableTypes.UDINT] = CreateDefaultMinMax(uint.MinValue, uint.MaxValue);
            getters[VariableTypes.DWORD] = CreateDefaultMinMax(uint.MinValue, uint.MaxValue);
            getters[VariableTypes.ULINT] = CreateDefaultMinMax(ulong.MinValue, ulong.MaxValue);
            getters[VariableTypes.LWORD] = CreateDefaultMinMax(ulong.MinValue, ulong.MaxValue);
            // REAL limits come from float and are formatted by CreateDefaultMinMax in the current
            // culture, so the decimal separator and exponent text follow the user's settings.
            getters[VariableTypes.REAL] = CreateDefaultMinMax(float.MinValue, float.MaxValue);
            // LREAL uses a separate helper that formats with the round-trip "R" specifier in the
            // invariant culture, so the limit text parses back to exactly double.MinValue and
            // double.MaxValue.
            getters[VariableTypes.LREAL] = CreateDefaultMinMaxForLREAL<double>(double.MinValue, double.MaxValue);
            // The TIME default is "0 00:00:00", which is day count then time of day.
            // GetInitialValueForDB compares against this exact string and passes it through
            // unchanged.
            getters[VariableTypes.TIME] = new DefaultMinMax(
                () => { return string.Format(CultureInfo.InvariantCulture, "{0:D} {1:D2}:{2:D2}:{3:D2}", 0, 0, 0, 0); }, unusedGetter, unusedGetter);
            // TIME_OF_DAY defaults to "00:00:00" and has empty minimum and maximum text.
            getters[VariableTypes.TIME_OF_DAY] = new DefaultMinMax(
                () => { return string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}:{2:D2}", 0, 0, 0); }, unusedGetter, unusedGetter);
            // The DATE and DATE_AND_TIME defaults are computed at each call from the local clock,
            // in month/day/year order. The value therefore differs between calls.
            getters[VariableTypes.DATE] = new DefaultMinMax(
                () => { DateTime now = DateTime.Now; return string.Format(CultureInfo.InvariantCulture, "{0:D2}/{1:D2}/{2:D2}", now.Month, now.Day, now.Year); }, unusedGetter, unusedGetter);
            // After the date comes the 24-hour time, with hours, minutes and seconds each padded
            // to two digits; the year appears in full because D2 sets only a minimum width.
            getters[VariableTypes.DATE_AND_TIME] = new DefaultMinMax(
                () => { DateTime dateTime = DateTime.Now; return string.Format(CultureInfo.InvariantCulture, "{0:D2}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dateTime.Month, dateTime.Day, dateTime.Year, dateTime.Hour, dateTime.Minute, dateTime.Second); }, unusedGetter, unusedGetter);
            // Because these types share the empty-text entry, SetDefaultUpperLower leaves their
            // Lower and Upper empty and SetDefaultInitialValue writes an empty initial value.
            getters[VariableTypes.STRING] = wordMinMax;
            getters[VariableTypes.WSTRING] = wordMinMax;
            getters[VariableTypes.UDT] = wordMinMax;
        }
        /// <summary>
        /// Result of the last name check that produced errors, or a value assigned through the
        /// IsValidName setter; CheckIsInvalid reads it together with the folder and type checks.
        /// </summary>
        private bool isValidName = true;

        /// <summary>
        /// Constructor for callers without defaults. It leaves the type field at the enum's default
        /// value, assigns the shared static name-validation delegate from the script accessor, and
        /// creates the per-instance handler.
        /// </summary>
        public Variable(IVariableFactory _variableFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            // Setting this flag to true later makes RaiseDataChanged return without publishing
            // anything.
            IgnorePropertyChange = false;
            this.variableFactory = _variableFactory;
            this.Type = "Variable"; // Localisation Ignore
            // Overwrites the static delegate shared by every Variable, so the instance constructed
            // last supplies the name check used by all of them.
            validateVariableNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
            // The handler receives this instance and serves FullName, data type, size, driver and
            // array operations, so it must exist before any of those members run.
            variableServiceModelHandler = new Bellero.DomainLayer.Services.Variable.VariableServiceModelHandler(this);
        }

        /// <summary>
        /// Writes the type field directly after the chained constructor, so none of the
        /// VariableType setter's work runs: no default initial value, no cleared range, and no size
        /// or parent update.
        /// </summary>
        public Variable(VariableTypes type, IVariableFactory _variableFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : this(_variableFactory, scriptService, publisher)
        {
            IgnorePropertyChange = false;
            _variableType = type;
        }

        /// <summary>
        /// Seeds the base with a collection of default properties; apart from that it does the same
        /// work as the first constructor.
        /// </summary>
        public Variable(IEnumerable<IProperty> defaults, IVariableFactory factory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            IgnorePropertyChange = false;
            this.variableFactory = factory;
            this.Type = "Variable"; // Localisation Ignore
            validateVariableNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
            variableServiceModelHandler = new Bellero.DomainLayer.Services.Variable.VariableServiceModelHandler(this);
        }

        /// <summary>
        /// Typed variant of the defaults constructor; like the other typed constructor, it sets the
        /// type field without the setter's side effects.
        /// </summary>
        public Variable(IEnumerable<IProperty> defaults, VariableTypes type, IVariableFactory factory, IScriptAccessService scriptService, IEventPublisher publisher)
        : this(defaults, factory, scriptService, publisher)
        {
            _variableType = type;
        }
        #region IVariable Properties

        /// <summary>
        /// Reads and writes the DeviceAddress entry of the property collection as text; the getter
        /// calls ToString on the stored value, so that entry must not be null.
        /// </summary>
        public string Address
        {
            get
            {
                return ((IPropertyCollectionCore)this.Properties)[DEVICE_ADDRESS_PROPERTY].ToString();
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)[DEVICE_ADDRESS_PROPERTY] = value;
                OnPropertyChanged(DEVICE_ADDRESS_PROPERTY);
            }
        }

        /// <summary>
        /// UpdateIsParent changes the handler's count only while this is true, so it has to be set
        /// once the variable belongs to its collection.
        /// </summary>
        bool IVariableInternal.IsAddedInCollection { get; set; }

        /// <summary>
        /// Returns the dimension text of the UDT type for arrays, arrays of structures and
        /// structures, and an empty string for scalar variables; SetIsArrayDimension writes the
        /// same Dimensions value.
        /// </summary>
        public string ArrayDimension
        {
            get
            {
                if (this.IsArray || this.IsUdtArray || this.IsUdtStructure)
                {
                    return this.UdtType.Dimensions;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns zero while no elements have been added; otherwise the count comes from
        /// VariableHelper.GetNumberOfElements, not from the list size.
        /// </summary>
        public int ArrayElementsCount
        {
            get
            {
                if (this.arrayElementIds == null || !this.arrayElementIds.Any())
                {
                    return 0;
                }
                return VariableHelper.GetNumberOfElements(this);
            }
        }

        /// <summary>
        /// Gets the is array.
        /// </summary>
        /// <value>The is array.</value>
        public bool ArrayEnabled
        {
            // Derived from the UDT type rather than the element list: true when the type is an
            // array, whether of scalars or of structures.
            get
            {
                return IsArray || IsUdtArray;
            }
        }

        /// <summary>
        /// Stored under the BaseAddress key; the getter unboxes the entry to bool, so it must hold
        /// a boolean. The BaseAddress notification maps to DeviceAddress in
        /// GetAllDependentProperties.
        /// </summary>
        public bool? BaseAddressEnabled
        {
            get
            {
                return (bool)((IPropertyCollectionCore)this.Properties)["BaseAddress"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["BaseAddress"] = value;
                OnPropertyChanged("BaseAddress");
            }
        }

        /// <summary>
        /// Exposes the same list instance that the add and remove methods change; null until
        /// elements exist.
        /// </summary>
        public IReadOnlyList<IVariable> Children => this.arrayElementIds;

        public string Comments
        {
            get
            {
                return ((IPropertyCollectionCore)this.Properties)[VariablePropertyNames.Comments].ToString();
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)[VariablePropertyNames.Comments] = value;
                OnPropertyChanged(VariablePropertyNames.Comments);
            }
        }

        /// <summary>
        /// Stored as its integer value and cast back to the enum on read, so saved data holds a
        /// number rather than a name.
        /// </summary>
        public DataSharing DataSharing
        {
            get
            {
                return (DataSharing)((IPropertyCollectionCore)this.Properties)["DataSharing"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["DataSharing"] = (int)value;
                OnPropertyChanged("DataSharing");
            }
        }

        /// <summary>
        /// Any type whose VarTypeName is Array reaches the IsArray branch first and returns the
        /// short Name, arrays of structures included; structures return FullName. Scalar variables
        /// return the stored DataType entry as text, or null when it is unset.
        /// </summary>
        public string DataType
        {
            get
            {
                if (this.IsArray)
                {
                    return this.UdtType.Name;
                }
                if (this.IsUdtArray || this.IsUdtStructure)
                {
                    return this.UdtType.FullName;
                }
                return ((IPropertyCollectionCore)this.Properties)["DataType"]?.ToString();
            }
            // The setter turns Input Range off before storing the new text, and unlike most
            // setters here it raises no DataType notification itself.
            set
            {
                this.InputRange = false;
                ((IPropertyCollectionCore)this.Properties)["DataType"] = value;
            }
        }

        /// <summary>
        /// Holds the separate deviceAddress object; the setter raises the same DeviceAddress
        /// notification that Address raises.
        /// </summary>
        public IProperty DeviceAddress
        {
            get
            {
                return this.deviceAddress;
            }
            set
            {
                this.deviceAddress = value;
                OnPropertyChanged(DEVICE_ADDRESS_PROPERTY);
            }
        }

        /// <summary>
        /// Zero unless Source holds a binding; then the value is parsed from the binding source's
        /// DriverId entry, and it is again zero when that text is not an integer.
        /// </summary>
        public int DriverId
        {
            get
            {
                return this.GetSourceBindingProperty("DriverId");
            }
        }

        public bool EnableVariableLength
        {
            get
            {
                return (bool)((IPropertyCollectionCore)this.Properties)["EnableVariableLength"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["EnableVariableLength"] = value;
                OnPropertyChanged("EnableVariableLength");
            }
        }

        /// <summary>
        /// Parsed from the Expression entry of the Source binding's source values, not from an
        /// entry called EquipmentId.
        /// </summary>
        public int EquipmentId
        {
            get
            {
                return this.GetSourceBindingProperty("EquipmentId");
            }
        }

        /// <summary>
        /// Joins item type, folder id, id and full name with underscores: a variable with full name
        /// Tank1, folder 3 and id 42 gives Variable_3_42_Tank1. GetExistingErrors looks errors up
        /// by this key, so renaming a variable or moving it to another folder changes the key.
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", FeedbackItemType, this.FolderId, this.Id, this.FullName);
            }
        }

        public override FeedbackItemType FeedbackItemType
        {
            get { return FeedbackItemType.Variable; }
        }

        /// <summary>
        /// Gets or sets the folder id.
        /// </summary>
        /// <value>The folder id.</value>
        public int FolderId
        {
            // A child reports its parent's folder; for Variable parents this repeats up the chain,
            // so only a top-level variable uses its own stored field.
            get
            {
                return this.Parent != null
                           ? ((IVariable)this.Parent).FolderId
                           : this._folderId;
            }
            // The value is stored even when a parent exists, in which case the getter keeps
            // returning the parent's folder.
            set
            {
                SetProperty(ref this._folderId, value);
            }
        }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <value>The name of the full.</value>
        public string FullName
        {
            // Built by the handler; it is null once Dispose has released the handler.
            get
            {
                return this.variableServiceModelHandler?.GetFullName();
            }
        }

        public bool HandleEvents { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get
            {
                return this.id;
            }
            // Changing the id also changes GetHashCode and FeedbackItemIdentifier, so the id must
            // not change while the variable is a key in a hash-based collection.
            set
            {
                SetProperty(ref this.id, value);
            }
        }

        /// <summary>
        /// When true, RaiseDataChanged returns at once: no VariableServiceDataChangedArgs is
        /// published and the base notification is skipped.
        /// </summary>
        public bool IgnorePropertyChange { get; set; }

        public string InitialValue
        {
            get
            {
                // DATE and DATE_AND_TIME values are first re-rendered in the current culture's
                // short form. An empty result means another type or unparsable text, and the raw
                // stored value is then returned as invariant text.
                var dateTimeValue = ConvertDateFormatToString(DataType, ((IPropertyCollectionCore)this.Properties)["InitialValue"]?.ToString());
                if (!string.IsNullOrEmpty(dateTimeValue))
                {
                    return dateTimeValue;
                }
                else
                {
                    return Convert.ToString(((IPropertyCollectionCore)this.Properties)["InitialValue"], CultureInfo.InvariantCulture);
                }
            }
            // Writes both the collection entry and the mirror field; the getter reads only the
            // collection.
            set
            {
                ((IPropertyCollectionCore)this.Properties)["InitialValue"] = value;
                this.initialValue = value;
                SetProperty(ref this.initialValue, value);
            }
        }

        /// <summary>
        /// The key contains a space ("Input Range"); the numeric dependency list revalidates it
        /// together with InitialValue, Min and Max.
        /// </summary>
        public bool InputRange
        {
            get
            {
                return (bool)((IPropertyCollectionCore)this.Properties)["Input Range"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Input Range"] = value;
                OnPropertyChanged("Input Range");
            }
        }

        public bool IsAddressIndirectFromSymbol
        {
            get
            {
                return this.Address.Contains('$') || this.Address.Contains('@');
            }
        }

        public bool IsArray
        {
            get
            {
                // Checks only that the UDT type is an array and does not look at the element type,
                // so an array of structures satisfies both this and IsUdtArray.
                return this.UdtType != null && this.UdtType.VarTypeName == UdtTypes.Array;
            }
        }

        public bool IsInternal
        {
            get
            {
                // Compares Source with INTERNAL without regard to case, so "internal" also
                // matches, and a null Source counts as not internal. Source gives a binding's
                // element name first, so a bound Source is tested by that name.
                return (this.Source ?? string.Empty).ToUpper(CultureInfo.InvariantCulture).Equals("INTERNAL");
            }
        }

        public bool IsParent
        {
            get
            {
                return this._isParent;
            }
        }

        public bool IsTagNode { get; set; }

        /// <summary>
        /// Resolves the type service on every call and looks up the element type by name; when the
        /// service or the type cannot be found, the result is false.
        /// </summary>
        public bool IsUdtArray
        {
            get
            {
                // An array whose element type is a user-defined structure.
                return this.UdtType != null && this.UdtType.VarTypeName == UdtTypes.Array && DomainServiceLocator.Default.Resolve<IVariableTypeService>()?.GetVariableTypeByName(this.UdtType.ElementTypeName)?.VarTypeName == UdtTypes.Structure;
            }
        }

        public bool IsUdtStructure
        {
            get
            {
                return this.UdtType != null && this.UdtType.VarTypeName == UdtTypes.Structure;
            }
        }

        /// <summary>
        /// The getter returns CheckIsInvalid, which is true only when the stored name flag, the
        /// folder check and the type check all pass; the setter changes only the stored flag.
        /// </summary>
        public override bool IsValidName
        {
            get
            {
                return this.CheckIsInvalid();
            }
            set
            {
                this.isValidName = value;
            }
        }

        /// <summary>
        /// Reads and writes the Min entry; unlike Upper, the setter raises no change notification.
        /// </summary>
        public string Lower
        {
            get
            {
                return ((IPropertyCollectionCore)this.Properties)["Min"].ToString();
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Min"] = value;
            }
        }

        public override int ModelId
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return this.name;
            }
            // The old short and full names are captured before the assignment because FullName is
            // derived from the name. When the value really changes, the name-changed hook runs, a
            // rename event carries the new and old full names, and an invalid-rename event follows
            // if the new name fails IsValidName.
            set
            {
                var oldName = this.name;
                var oldFullName = this.FullName;
                if (SetProperty(ref this.name, value))
                {
                    OnNameChanged(oldName, value);
                    this.EventPublisher?.Publish(new VariableRenamedEvent(this.FullName, oldFullName, this.Id));
                    if (!this.IsValidName)
                    {
                        this.EventPublisher?.Publish(new VariableInvalidRenameEvent(oldFullName, this.Id));
                    }

                    // Element names contain the parent's name, and the first occurrence of the old
                    // name in each element is replaced by the new name. For example, renaming Tank
                    // to Pump turns Tank[0] into Pump[0]; an element whose name lacks the old name
                    // is left unchanged.
                    if (this.arrayElementIds != null)
                    {
                        foreach (var element in this.arrayElementIds)
                        {
                            oldFullName = element.FullName;
                            // When the variable had no name before, the first element's own name
                            // becomes the text to replace, and that text stays in oldName for the
                            // remaining elements.
                            if (string.IsNullOrEmpty(oldName))
                            {
                                oldName = element.Name;
                            }

                            if (element.Name.Contains(oldName))
                            {
                                int index = element.Name.IndexOf(oldName, StringComparison.CurrentCulture);
                                element.Name = element.Name.Remove(index, oldName.Length).Insert(index, this.Name);
                            }

                            if (element.VariableParent != null)
                            {
                                element.VariableParent.Contains(oldName);
                            }

                            // Invalid-rename events for elements carry the element's full name as
                            // captured before its rename.
                            if (!element.IsValidName)
                            {
                                this.EventPublisher?.Publish(new VariableInvalidRenameEvent(oldFullName, element.Id));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only top-level variables can be renamed directly; elements are renamed by the parent's
        /// Name setter.
        /// </summary>
        public bool NameEdittable
        {
            get
            {
                return string.IsNullOrEmpty(this.VariableParent);
            }
        }

        public bool NotArrayParent
        {
            get
            {
                if (this.ArrayEnabled)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public IDictionary<string, string> PropertyConditions { get; set; }

        /// <summary>
        /// Stored under the Quality key and unboxed to int, so the entry must hold an integer.
        /// </summary>
        public int Quality
        {
            get
            {
                return (int)((IPropertyCollectionCore)this.Properties)[VariablePropertyNames.Quality];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)[VariablePropertyNames.Quality] = value;
                OnPropertyChanged(VariablePropertyNames.Quality);
            }
        }

        /// <summary>
        /// Stored under the Retentive key; the setter raises no notification.
        /// </summary>
        public bool RetentiveEnabled
        {
            get
            {
                return (bool)((IPropertyCollectionCore)this.Properties)["Retentive"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Retentive"] = value;
            }
        }

        /// <summary>
        /// Integer size stored under the Size key; UpdateVariableSize recalculates it when the type
        /// changes, and the string dependency lists revalidate it together with InitialValue.
        /// </summary>
        public int Size
        {
            get
            {
                return (int)((IPropertyCollectionCore)this.Properties)["Size"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Size"] = value;
            }
        }

        /// <summary>
        /// Returns the bound element name when the Source entry holds a binding, and otherwise the
        /// stored text.
        /// </summary>
        public string Source
        {
            get
            {
                return this.CheckForBinding("Source");
            }
            // The new value is stored first so that IsInternal, which reads Source, sees it in the
            // branch below.
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Source"] = value;
                if (!this.IsInternal)
                {
                    // For a source that is not internal, the initial value is cleared and the
                    // Value entry, if present, is replaced with an empty String-typed property
                    // value.
                    this.InitialValue = string.Empty;
                    var keyValuePair = this.Properties.FirstOrDefault(x => x.Name.Equals("Value"));
                    if (keyValuePair != null)
                    {
                        keyValuePair.Value = PropertyHelper.GetPropertyValue(string.Empty, "String", null, false);  // Localization Ignore
                    }
                }
                else
                {
                    // For an internal source, the device address object is removed from this
                    // variable and, through the recursive call, from every child.
                    this.UpdateDeviceAddressProperties(null);
                }

                // The handler gets the raw source value last, after the adjustments for internal
                // and external sources.
                this.SetDriverValue(value);
            }
        }

        /// <summary>
        /// Stored as the enum's integer value and cast back on read.
        /// </summary>
        public VariableStringEncodeTypes StringEncode
        {
            get
            {
                return (VariableStringEncodeTypes)((IPropertyCollectionCore)this.Properties)["StringEncode"];
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["StringEncode"] = (int)value;
            }
        }

        public IVariableType UdtType
        {
            get
            {
                return this.arrayType;
            }
            set
            {
                // UpdateIsParent runs even when SetProperty reports no change; a UDT variable
                // becomes a parent as soon as a type is assigned.
                SetProperty(ref this.arrayType, value);
                this.UpdateIsParent();
            }
        }

        /// <summary>
        /// Reads and writes the Max entry and raises a Max notification, which the numeric
        /// dependency list links to InitialValue and Min.
        /// </summary>
        public string Upper
        {
            get
            {
                return ((IPropertyCollectionCore)this.Properties)["Max"].ToString();
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Max"] = value;
                OnPropertyChanged("Max");
            }
        }

        /// <summary>
        /// Returns null when the Value entry is missing or null.
        /// </summary>
        public string Value
        {
            get
            {
                return ((IPropertyCollectionCore)this.Properties)["Value"]?.ToString();
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["Value"] = value;
                OnPropertyChanged("Value");
            }
        }

        public IVariableFactory VariableFactory
        {
            get
            {
                return this.variableFactory;
            }
        }

        /// <summary>
        /// The getter calls ToString on the stored entry, so VariableLength must not be null.
        /// </summary>
        public string VariableLength
        {
            get
            {
                return ((IPropertyCollectionCore)this.Properties)["VariableLength"].ToString();
            }
            set
            {
                ((IPropertyCollectionCore)this.Properties)["VariableLength"] = value;
            }
        }

        /// <summary>
        /// Full name of the parent when the parent is a variable, otherwise null; null or empty
        /// marks a top-level variable for NameEdittable and for name validation.
        /// </summary>
        public string VariableParent
        {
            get
            {
                return (Parent as IVariable)?.FullName;
            }
        }

        public VariableTypes VariableType
        {
            get
            {
                return this._variableType;
            }
            // Does nothing when the value is unchanged. Otherwise it resets the initial value to
            // the new type's default (internal variables only), empties Lower and Upper so
            // SetDefaultUpperLower can refill them, then recalculates the size and the parent
            // flag. For example, an internal variable switched from BOOL to INT gets the initial
            // value "0" and empty Min and Max.
            set
            {
                if (!SetProperty(ref this._variableType, value))
                {
                    return;
                }
                var unusedString = string.Empty;
                var unusedStr = string.Empty;
                SetDefaultInitialValue();
                Lower = unusedStr;
                Upper = unusedString;

                this.UpdateVariableSize();
                this.UpdateIsParent();
            }
        }

        /// <summary>
        /// Gets the validate variable name func.
        /// </summary>
        /// <value>The validate variable name func.</value>
        private static Func<string, IEnumerable<Interface.Models.Validations.ErrorIdentifier>> ValidateVariableNameFunc
        {
            // Returns the shared delegate and fetches it on first use if no constructor has set it
            // yet.
            get
            {
                if (validateVariableNameFunc == null)
                {
                    validateVariableNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
                }

                return validateVariableNameFunc;
            }
        }

        /// <summary>
        /// Private wrapper over the NonSerialized handler field; Dispose sets the field to null
        /// directly.
        /// </summary>
        private VariableServiceModelHandler variableServiceModelHandler
        {
            get
            {
                return this._variableServiceModelHandler;
            }
            set
            {
                this._variableServiceModelHandler = value;
            }
        }

        #endregion

        #region IVariable Indexers

        /// <summary>
        /// Returns the value in the specified array index location.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>The variable value.</returns>
        public IVariable this[int index]
        {
            // Reads the element list by position: an index outside the list throws
            // ArgumentOutOfRangeException, and a variable without elements has a null list.
            get
            {
                return this.arrayElementIds[index];
            }
        }

        #endregion

        /// <summary>
        /// The add array element.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        public void AddArrayElement(IVariable element)
        {
            // Creates the list on first use. Each added element is marked as not supporting its
            // own name, and the parent flag is recomputed, which can change the handler's count.
            if (this.arrayElementIds == null)
            {
                this.arrayElementIds = new List<IVariable>();
            }

            this.arrayElementIds.Add(element);
            element.NameSupported = false;
            this.UpdateIsParent();
        }

        /// <summary>
        /// Batch form of AddArrayElement: every element is marked before the elements are appended,
        /// and the parent flag is recomputed once at the end.
        /// </summary>
        public void AddArrayElements(IEnumerable<IVariable> elements)
        {
            if (this.arrayElementIds == null)
            {
                this.arrayElementIds = new List<IVariable>();
            }

            foreach (var element in elements)
            {
                element.NameSupported = false;
            }
            this.arrayElementIds.AddRange(elements);
            this.UpdateIsParent();
        }

        /// <summary>
        /// Turns millisecond counts loaded from storage back into display text, reversing
        /// GetInitialValueForDB for TIME and TIME_OF_DAY. Text that is not a number is kept if it
        /// parses as a time and cleared otherwise.
        /// </summary>
        public void AdjustInitialValueOnLoading()
        {
            if (this.VariableType == VariableTypes.TIME_OF_DAY)
            {
                long res;
                DateTime tod = DateTime.MinValue;
                if (long.TryParse(this.InitialValue, out res))
                {
                    // For example, 3723000 ms is 1 hour, 2 minutes and 3 seconds, written
                    // "01:02:03"; milliseconds below a whole second are dropped.
                    this.InitialValue = string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}:{2:D2}", res / 3600000, (res % 3600000) / 60000, (res % 60000) / 1000);
                }
                else
                {
                    if (!DateTime.TryParse(this.InitialValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out tod))
                    {
                        this.InitialValue = string.Empty;
                    }
                }
            }
            else if (this.VariableType == VariableTypes.TIME)
            {
                long res;
                DateTime tod = DateTime.MinValue;
                // The split is made up front because text that is not a number must be exactly a
                // day count and a time, separated by one space.
                var split = this.InitialValue.Split(' ');
                if (long.TryParse(this.InitialValue, out res))
                {
                    // For example, 176523000 ms is 2 days (172800000) plus 3723000 ms, written "2
                    // 01:02:03".
                    this.InitialValue = string.Format(CultureInfo.InvariantCulture, "{0:D} {1:D2}:{2:D2}:{3:D2}", res / 86400000, (res % 86400000) / 3600000, (res % 3600000) / 60000, (res % 60000) / 1000);
                }
                else if (split.Length != 2 || !DateTime.TryParse(split[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out tod) || !long.TryParse(split[0], out res))
                {
                    // Reached for text such as "abc" or "1 2 3", which is neither a millisecond
                    // count nor a day count followed by a parsable time.
                    this.InitialValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Creates a copy of the variable.
        /// </summary>
        /// <returns>
        /// The clone of Variable
        ///  </returns>
        public object Clone()
        {
            // The factory creates the copy, and the fields below are then copied explicitly.
            // Parent, the UDT type and the element list are the same instances as in the source,
            // so adding or removing elements through either variable affects both.
            var newInstance = this.variableFactory.CloneVariable(this) as Variable;
            if (newInstance != null)
            {
                newInstance.name = this.name;
                newInstance._variableType = this._variableType;
                newInstance.Parent = Parent;
                newInstance.arrayType = this.arrayType;
                newInstance.arrayElementIds = this.arrayElementIds;
                // Read through the getter, so a child's clone stores the parent's folder in its
                // own field.
                newInstance.FolderId = this.FolderId;
            }

            return newInstance;
        }

        /// <summary>
        /// Copies the variable
        /// </summary>
        /// <param name="variable">The variable</param>
        public void CopyTo(ref IVariable variable)
        {
            // Copies configuration values onto another variable, but not its name, id, type or UDT
            // type. Source comes from the handler rather than the Source property, and the handler
            // copies the Value between InitialValue and InputRange.
            variable.RetentiveEnabled = this.RetentiveEnabled;
            variable.Address = this.Address;
            var source = this.variableServiceModelHandler.GetVariableSource(this);
            // Source is set before InitialValue because a source that is not internal clears the
            // initial value; the reverse order would lose the copied value.
            variable.Source = source;
            variable.InitialValue = this.InitialValue;
            this.variableServiceModelHandler.CopyValue(variable, this);
            variable.InputRange = this.InputRange;
            variable.Lower = this.Lower;
            variable.Upper = this.Upper;
            variable.DataSharing = this.DataSharing;
            variable.Size = this.Size;
            variable.Comments = this.Comments;
        }

        /// <summary>
        /// Enables array
        /// </summary>
        /// <param name="value">true if it's array.</param>
        /// <param name="dimension">Array dimension in string.</param>
        public void EnableIsArray(bool value, string dimension = "3")
        {
            // The change runs inside a callback that is handed to the handler's SetProperty along
            // with the flag and dimension. Enabling creates an empty element list if none exists,
            // disabling clears the existing list in place, and both raise ArrayEnabled and
            // ArrayDimension notifications.
            this.variableServiceModelHandler.SetProperty("ArrayEnabled", new Tuple<bool, string>(value, dimension), () =>  // Localisation Ignore
            {
                if (value)
                {
                    if (this.arrayElementIds == null)
                    {
                        this.arrayElementIds = new List<IVariable>();
                    }
                }
                else
                {
                    this.arrayElementIds?.Clear();
                }

                OnPropertyChanged("ArrayEnabled");   // Localisation Ignore
                OnPropertyChanged("ArrayDimension"); // Localisation Ignore
            });
        }

        /// <summary>
        /// Equal only to another Variable with the same id, name, type, size, retentive flag, array
        /// settings, source, address, initial value, range, length, encoding and parent full name;
        /// the string comparisons are ordinal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as Variable;
            if (other == null)
            {
                return false;
            }

            if (this.Id != other.Id)
            {
                return false;
            }

            if (!string.Equals(this.Name, other.Name))
            {
                return false;
            }

            if (this.VariableType != other.VariableType)
            {
                return false;
            }

            if (this.Size != other.Size)
            {
                return false;
            }

            if (this.RetentiveEnabled != other.RetentiveEnabled)
            {
                return false;
            }

            if (this.ArrayEnabled != other.ArrayEnabled)
            {
                return false;
            }

            if (!string.Equals(this.ArrayDimension, other.ArrayDimension))
            {
                return false;
            }

            if (!string.Equals(this.Source, other.Source))
            {
                return false;
            }

            if (!string.Equals(this.Address, other.Address))
            {
                return false;
            }

            if (!string.Equals(this.InitialValue, other.InitialValue))
            {
                return false;
            }

            if (!string.Equals(this.Lower, other.Lower))
            {
                return false;
            }

            if (!string.Equals(this.Upper, other.Upper))
            {
                return false;
            }

            if (!string.Equals(this.VariableLength, other.VariableLength))
            {
                return false;
            }

            if (!this.StringEncode.Equals(other.StringEncode))
            {
                return false;
            }

            if (!string.Equals(this.VariableParent, other.VariableParent))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the database dictionary.
        /// </summary>
        /// <returns>The key value pair collection.</returns>
        public IDictionary<string, object> GetBindingSaveDictionary()
        {
            // Collects only properties whose value is a binding; when there are none, the result
            // is an empty dictionary with no Id or Properties key.
            var variableCollection = new Dictionary<string, object>();

            var properties = new List<object>();

            foreach (var prop in this.Properties)
            {
                if (prop.Value != null && prop.Value is IBinding)
                {
                    properties.Add(this.GetPropertyCollection(prop));
                }
            }

            if (properties.Count > 0)
            {
                variableCollection["Id"] = this.Id;
                variableCollection["Properties"] = properties;
            }

            return variableCollection;
        }

        /// <summary>
        /// For example, a LINT variable returns "0" and a STRING variable returns an empty string.
        /// </summary>
        public string GetDefaultValue()
        {
            return getters[this.VariableType].GetDefault();
        }

        /// <summary>
        /// Gets the existing errors in the variable object.
        /// </summary>
        /// <param name="propertyName">Name of the property as per the error change.</param>
        /// <param name="handler">VariableHandler by which the model is from.</param>
        /// <returns>
        /// Feedback item list.
        /// </returns>
        public IEnumerable<IFeedbackItem> GetExistingErrorsForHandler(string propertyName, VariableServiceModelHandler handler)
        {
            // The handler argument is only checked for null; a null handler gives null rather than
            // an empty sequence.
            if (handler == null)
            {
                return null;
            }

            return this.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Uses the id alone, which matches Equals because equal variables must have equal ids.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        /// <summary>
        /// Gets the initial value for Database.
        /// </summary>
        /// <returns>Value in String.</returns>
        public string GetInitialValueForDB()
        {
            // Converts the displayed initial value to its stored form: BOOL is lowercased, dates
            // become invariant month/day/year text, and TIME and TIME_OF_DAY become millisecond
            // counts. DATE, TIME and TIME_OF_DAY values that do not parse become empty.
            string value = this.InitialValue;
            if (this.VariableType == VariableTypes.BOOL)
            {
                value = value.ToLowerInvariant();
            }

            DateTime dateTimeValue;
            // DATE_AND_TIME is parsed with the current culture and written back as "MM/dd/yyyy
            // HH:mm:ss" in the invariant culture. Unparsable values are kept as entered.
            if (this.VariableType == VariableTypes.DATE_AND_TIME && DateTime.TryParse(value, out dateTimeValue))
            {
                return dateTimeValue.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);   // Localisation Ignore
            }

            if (this.VariableType == VariableTypes.DATE)
            {
                DateTime dateTimeResult = DateTime.MinValue; // Localisation Ignore
                // DATE is parsed in the invariant culture, unlike DATE_AND_TIME above, and only
                // the date part is written.
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeResult))
                {
                    value = dateTimeResult.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);    // Localisation Ignore
                }
                else
                {
                    value = string.Empty;
                }
            }
            else if (this.VariableType == VariableTypes.TIME_OF_DAY)
            {
                DateTime dateTimeResult = DateTime.MinValue; // Localisation Ignore
                if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeResult))
                {
                    // For example, "01:02:03" parses to a time of day of 3723 seconds and is
                    // stored as "3723000".
                    value = ((uint)Math.Truncate(dateTimeResult.TimeOfDay.TotalMilliseconds)).ToString("D", CultureInfo.InvariantCulture);  // Localization Ignore
                }
                else
                {
                    value = string.Empty;
                }
            }
            else if (this.VariableType == VariableTypes.TIME)
            {
                if (value.Equals(getters[VariableTypes.TIME].GetDefault()))
                {
                    return value;
                }

                // Text other than the default must be a whole day count and a parsable time
                // separated by exactly one space; anything else is stored as empty.
                var split = value.Split(' ');
                DateTime iTargetTime = DateTime.MinValue; // Localisation Ignore
                long longResult = 0;
                if (split.Length == 2 && DateTime.TryParse(split[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out iTargetTime) && long.TryParse(split[0], out longResult))
                {
                    // TIME is stored as days × 86400000 plus the time of day in milliseconds.
                    // For example, "1 01:01:01" gives 86400000 + 3661000 = "90061000". This is the
                    // inverse of AdjustInitialValueOnLoading.
                    value = ((longResult * 24 * 3600 * 1000) + (long)Math.Truncate(iTargetTime.TimeOfDay.TotalMilliseconds)).ToString("D", CultureInfo.InvariantCulture);  // Localization Ignore
                }
                else
                {
                    value = string.Empty;
                }
            }

            return value;
        }

        /// <summary>
        ///Serialization of IVariable.
        /// </summary>
        /// <returns>Serialized key value pairs.</returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var variableCollection = new Dictionary<string, object>();
            // Writes the scalar fields first, then every property whose value is not null, then
            // each child's own save dictionary under Children when there are children.
            variableCollection["Name"] = this.name;
            variableCollection["Id"] = this.Id;
            variableCollection["FolderId"] = this.FolderId;
            variableCollection["ArrayEnabled"] = this.ArrayEnabled;
            variableCollection["ArrayDimension"] = this.ArrayDimension;
            // The type is stored as the enum value; FromDictionary reads it back with ToString and
            // Enum.TryParse.
            variableCollection["VariableType"] = this._variableType;
            variableCollection["BaseAddressEnabled"] = this.BaseAddressEnabled;

            var properties = new List<object>();

            if (this.Properties != null)
            {
                foreach (var prop in this.Properties.Where(x => x.Value != null))
                {
                    // DataType is saved with the computed DataType text, so arrays and structures
                    // store the UDT type's name instead of the raw entry.
                    properties.Add(prop.Name == "DataType" ? VariableHelper.GetPropertySaveDictionary(prop, this.DataType) : prop.GetSaveDictionary());

                }
            }

            variableCollection.Add("Properties", properties);

            if (this.Children != null && this.Children.Count > 0)
            {
                var children = new List<object>();
                foreach (var child in this.Children)
                {
                    children.Add(child.GetSaveDictionary());
                }

                variableCollection.Add("Children", children);
            }

            return variableCollection;
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            // Every variable returns the same validator set from VariableValidators.
            return VariableValidators.GetAllValidationFunctions();
        }

        /// <summary>
        /// Removes item in array.
        /// </summary>
        /// <param name="index">Array Index to be removed.</param>
        public void RemoveArrayElement(int index)
        {
            // Despite the parameter name, elements are matched by Id, not by position. Only the
            // first match is considered, and it is removed only when it is a Variable that has not
            // been disposed; the parent flag is not recomputed here.
            if (this.arrayElementIds != null)
            {
                var remove = this.arrayElementIds.FirstOrDefault(x => x.Id == index);
                if (remove != null)
                {
                    if ((remove as Variable)?.IsDisposed == false)
                    {
                        this.arrayElementIds.Remove(remove);
                    }
                }
            }
        }

        public void RestAndUpdateChild(ICollection<IVariable> childVariables)
        {
            // Replaces the elements with a copy of the given collection, so later changes to the
            // caller's collection do not reach this variable.
            this.arrayElementIds = new List<IVariable>(childVariables);
            this.UpdateIsParent();
        }

        public void RevalidateName()
        {
            // Runs the name check and stores its result as the errors for Name.
            this.UpdateValidationResults("Name", this.ValidateProperty("Name"), true);
        }

        public void RevalidateProperties()
        {
            // Does nothing when the model cannot be validated; otherwise the name is checked
            // first, then every property.
            if (this.CanValidateModel())
            {
                this.RevalidateName();
                this.ValidateProperties(this.Properties);
            }
        }

        /// <summary>
        /// Sets the data type.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="createChildItems">if set to <c>true</c> [create child items].</param>
        public void SetDataType(string dataType, bool createChildItems = false)
        {
            // Data-type handling, including creating element children when asked, is left to the
            // handler.
            this.variableServiceModelHandler.SetDataType(dataType, createChildItems);
        }

        /// <summary>
        /// Sets the default initial value.
        /// </summary>
        public void SetDefaultInitialValue()
        {
            // Only internal variables get a default; variables with another source keep their
            // initial value, which the Source setter has already cleared.
            if (this.IsInternal)
            {
                this.InitialValue = getters[this.VariableType].GetDefault();
            }
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list leaves the current defaults in place.
            if (defaults == null)
            {
                return;
            }

            this.Properties.Defaults = defaults;
        }

        public void SetDefaultUpperLower()
        {
            // Fills only empty limits, so values set by the user are kept; for example, a UINT
            // with empty Min and Max gets "0" and "65535".
            if (this.Lower == string.Empty)
            {
                this.Lower = getters[this.VariableType].GetMin();
            }

            if (this.Upper == string.Empty)
            {
                this.Upper = getters[this.VariableType].GetMax();
            }
        }

        /// <summary>
        /// Sets the is array dimension.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetIsArrayDimension(string value)
        {
            // The text must pass DimensionValidation and then CalculateArrayNumberOfElements, or
            // nothing happens. The UDT dimensions are written only for array types, but the
            // notification is raised whenever both checks pass.
            if (!VariableHelper.DimensionValidation(value))
            {
                return;
            }

            if (VariableHelper.CalculateArrayNumberOfElements(value))
            {
                if (this.IsArray)
                {
                    this.UdtType.Dimensions = value;
                }

                OnPropertyChanged("ArrayDimension"); // Localisation Ignore
            }
        }

        public override void SetProperties(IPropertyCollection collection)
        {
            base.SetProperties(collection);
            this.ValidatePropertiesCollection(collection);
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Returns false both when the value is already equal and when validation produces any
            // feedback item, so false does not tell the two cases apart. The value is assigned
            // before validation, so a value that fails stays in place.
            if (Equals(property.Value, value))
            {
                return false;
            }

            // The validators receive the variable and its properties under these keys;
            // ValidateProperty builds the same map.
            var propertyOwnerModel = new Dictionary<string, object>();
            propertyOwnerModel.Add("Variable", this);
            propertyOwnerModel.Add("Properties", this.Properties);
          
            var propErrors = new List<IFeedbackItem>();
            property.Value = value;
            this.UpdatePropertyErrors(this, propErrors, property, propertyOwnerModel);
            this.UpdateValidationResults(property.Name, propErrors, true);
            return !propErrors.Any();
        }

        public override string ToString()
        {
            return this.Name;
        }

        public void UpdateDeviceAddressProperties(IProperty propertyToBeAdded)
        {
            // The same property object, or null, is passed to every child and from there to its
            // children.
            if (propertyToBeAdded != null)
            {
                this.deviceAddress = propertyToBeAdded;
            }
            else
            {
                this.deviceAddress = null;
            }

            if (this.Children != null)
            {
                foreach (var item in this.Children)
                {
                    item.UpdateDeviceAddressProperties(propertyToBeAdded);
                }
            }
        }

        public void UpdateValidationIdentifierName()
        {
            // Rebuilds each stored error list with clones that carry the current id and full name,
            // so errors follow a rename or an id change. Every item must be a
            // VariableFeedbackItem, since Cast throws InvalidCastException otherwise; empty lists
            // are left unchanged.
            foreach (var keyValuePair in this.errors)
            {
                var newList = new List<IFeedbackItem>(keyValuePair.Value.Count);
                foreach (var item in keyValuePair.Value.Cast<VariableFeedbackItem>())
                {
                    var clone = (VariableFeedbackItem)item.Clone();
                    clone.VariableID = this.Id;
                    clone.Name = this.FullName;
                    newList.Add(clone);
                }

                if (newList.Any())
                {
                    this.errors[keyValuePair.Key] = newList;
                }
            }
        }

        public void UpdateVariableSize()
        {
            // The size rule is applied by the handler; VariableType calls this after each type
            // change.
            this.variableServiceModelHandler.UpdateVariableSize();
        }

        /// <summary>
        /// Restores properties and type from a saved dictionary, where dict maps property names to
        /// converters that build a property from a saved value. The data must contain a
        /// VariableType key, and for types other than UDT also ArrayEnabled and ArrayDimension
        /// keys, because they are read with the indexer.
        /// </summary>
        internal void FromDictionary(IDictionary<string, object> data, IPropertyFactory _propFactory, Dictionary<string, Func<object, IProperty>> dict)
        {
            // Fix old projects which do not have these properties defined per variable
            var defaultData = Common.CreateDefaultData(this.Properties);
            if (data.ContainsKey("Properties"))
            {
                // Saved values overwrite the defaults, so the factory below builds a complete set.
                Common.MergeData(defaultData, data["Properties"] as IList<object>);
            }

            // Create a property collection using defaults defined in DB and updating those with the Project values
            var defaults = _propFactory.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", defaultData } });

            // Add any properties not specified above (those in the defualt properties)
            if (defaults != null)
            {
                // Defaults that have a converter in dict are skipped here; the loop below adds
                // those only when the saved data contains them.
                defaults.Where(x => !dict.ContainsKey(x.Name)).ForEach(p => Properties.Add(p));
            }

            var props = data.ContainsKey("Properties") ? data["Properties"] as IList<object> : null;

            foreach (var item in dict)
            {
                // Finds the saved entry whose Name equals the converter's key; list items that are
                // not dictionaries are ignored.
                var propertyValues = props != null ? props.Select(x => x as Dictionary<string, object>).FirstOrDefault(y => y != null && y.ContainsKey("Name") && Equals(y["Name"], item.Key)) : null;
                object vals;
                if (propertyValues != null && propertyValues.TryGetValue("Value", out vals))
                {
                    var pVal = item.Value(vals);
                    Properties?.Add(pVal);
                }
            }

            VariableTypes type;
            // A type that fails to parse, and any UDT, derive the data type from the current
            // DataType text instead.
            if (Enum.TryParse(data["VariableType"].ToString(), out type))
            {
                _variableType = type;

                if (type != VariableTypes.UDT)
                {
                    var arrayEnabled = false;
                    bool.TryParse(data["ArrayEnabled"].ToString(), out arrayEnabled);
                    var dimension = data["ArrayDimension"] as string;
                    // Array variables get an array type name built from the base type and the
                    // dimension; scalar types without arrays do not call SetDataType.
                    if (arrayEnabled)
                    {
                        SetDataType(VariableHelper.GetIsArrayTypeName(type.ToString(), dimension));
                    }
                }
                else
                {
                    SetDataType(DataType);
                }
            }
            else
            {
                SetDataType(DataType);
            }

            // The merged defaults collection is disposed after use when it implements IDisposable.
            if (defaults is IDisposable)
            {
                ((IDisposable)defaults).Dispose();
            }
        }

        /// <summary>
        /// Returns true to skip. Empty names are skipped, and names in validatePropertyList are
        /// always validated. DeviceAddress is otherwise always skipped; other names, which may be
        /// dotted paths, are skipped when the property is missing or still equal to its default.
        /// </summary>
        protected override bool CanSkipValidation(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return true;
            }

            // Always validate some properties
            if (validatePropertyList.Contains(propertyName))
            {
                return false;
            }

            if (propertyName != DEVICE_ADDRESS_PROPERTY)
            {
                var property = this.Properties?.GetProperty(propertyName.Split('.'));
                if (property != null)
                {
                    return property.Value.IsSame(PropertyExtensions.DefaultOf(this, property)?.Value);
                }

                return true;
            }

            return true;
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Feedback items carry folder, id and full name, matching the parts of
            // FeedbackItemIdentifier.
            return new VariableFeedbackItem(errorIdentifier, this.FolderId, this.Id, propertyName, this.FullName);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes and drops the handler before the base cleanup, after which FullName returns
            // null. IsDisposed is set last, and RemoveArrayElement keeps an element while the flag
            // is true.
            if (this.variableServiceModelHandler != null)
            {
                this._variableServiceModelHandler.Dispose();
                this._variableServiceModelHandler = null;
            }

            base.Dispose(disposing);
            this.IsDisposed = true;
        }

        /// <summary>
        /// Gets the dependent properties.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// The list of property values having dependance.
        /// </returns>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            var colleciton = new List<string>();

            // Picks the dependency rule by type: STRING and WSTRING link InitialValue with Size,
            // while the listed numeric, date and time types link InitialValue, Min and Max. Other
            // types, such as BOOL, BYTE, WORD, DWORD and UDT, use the general mapping.
            switch (this.VariableType)
            {
                case VariableTypes.STRING:
                    colleciton.AddRange(this.GetStringDependentProperties(propertyName));
                    break;

                case VariableTypes.SINT:
                case VariableTypes.DINT:
                case VariableTypes.INT:
                case VariableTypes.LINT:
                case VariableTypes.LREAL:
                case VariableTypes.LWORD:
                case VariableTypes.REAL:
                case VariableTypes.UDINT:
                case VariableTypes.UINT:
                case VariableTypes.ULINT:
                case VariableTypes.USINT:
                case VariableTypes.DATE:
                case VariableTypes.TIME:
                case VariableTypes.DATE_AND_TIME:
                case VariableTypes.TIME_OF_DAY:
                    colleciton.AddRange(this.GetNumnericDependentProperties(propertyName));
                    break;
                case VariableTypes.WSTRING:
                    colleciton.AddRange(this.GetWStringDependentProperties(propertyName));
                    break;
                default:
                    colleciton.AddRange(this.GetAllDependentProperties(propertyName));
                    break;
            }

            return colleciton;
        }

        /// <summary>
        /// Gets the existing errors in the variable object.
        /// </summary>
        /// <param name="propertyName">Name of the property as per the error change.</param>
        /// <returns>
        /// Feedback item list.
        /// </returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Variables that are not saved return null. Otherwise the target service's items for
            // this identifier are filtered to the property, and the base lookup runs only when the
            // service returns null.
            if (this.Id <= 0)
            {
                return null;
            }

            var exitingErrors = this.TargetService.GetFeedbackItemsByModel(FeedbackItemType.Variable, this.FeedbackItemIdentifier)
                ?.Where(item => item.PropertyName == propertyName) ?? base.GetExistingErrors(propertyName);

            return exitingErrors;
        }

        protected override void OnErrorChanged(string propertyName)
        {
            base.OnErrorChanged(propertyName);

            if (AppService?.ProjectState == ProjectStates.Opened)
            {
                // DeviceAddress is revalidated after a Source error change, but only while a
                // project is open and not building.
                if (AppService?.IsBuild == false && (propertyName == "Source"))
                {
                    // Update Address property if the source changes
                    this.UpdateValidationResults(DEVICE_ADDRESS_PROPERTY, this.ValidateProperty(DEVICE_ADDRESS_PROPERTY), true);
                }
            }
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // Publishes through the publisher resolved from the locator before the base
            // notification; when no publisher resolves, only the base runs.
            if (this.IgnorePropertyChange)
            {
                return;
            }
            // Signal an update to any subscribers
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?.Publish(new VariableServiceDataChangedArgs());

            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Validates the name property.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The error validation results.</returns>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // Variables that are not saved return an empty list before the name argument is
            // checked. Name is validated only for top-level variables, and children are always
            // marked valid. Other properties are validated unless they hold a binding.
            var errors = new List<IFeedbackItem>();
            if (this.Id <= 0)
            {
                return errors;
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName"); // Localisation Ignore
            }

            if (propertyName.Equals("Name", StringComparison.Ordinal)) // Localisation Ignore
            {
                if (string.IsNullOrEmpty(this.VariableParent))
                {
                    errors.AddRange(
                        ValidationHelper.ValidateName(ValidateVariableNameFunc, this.Name, x => this.CreateFeedbackItem(propertyName, x)));

                    if (errors.Any())
                    {
                        // The flag is updated only when errors exist. It is then true only if
                        // every item has the NoError level. Zero errors leave the earlier value
                        // unchanged.
                        this.isValidName = !errors.Any(x => x.Identifier.Level != ErrorLevels.NoError);
                    }
                }
                else
                {
                    this.isValidName = true;
                }
            }
            else
            {
                var prop = this.Properties.FirstOrDefault(p => p.Name == propertyName);
                if (prop != null)
                {
                    if (prop.Value is IBinding)
                    {
                        // Bound properties are not revalidated and their stored errors are
                        // returned; when none are stored, TryGetValue sets errors to null and null
                        // is returned.
                        this.errors.TryGetValue(propertyName, out errors);
                    }
                    else
                    {
                        var propertyOwnerModel = new Dictionary<string, object>();
                        propertyOwnerModel.Add("Variable", this);
                        propertyOwnerModel.Add("Properties", this.Properties);
                        this.UpdatePropertyErrors(this, errors, prop, propertyOwnerModel);
                    }
                }
            }

            this.SkipValidation(propertyName);
            return errors;
        }

        /// <summary>
        /// The default is always "0"; min and max are formatted with ToString in the current
        /// culture each time they are requested.
        /// </summary>
        private static DefaultMinMax CreateDefaultMinMax<T>(T min, T max) where T : struct
        {
            return new DefaultMinMax(() => { return "0"; }, () => { return min.ToString(); }, () => { return max.ToString(); });
        }

        /// <summary>
        /// Same as CreateDefaultMinMax, but the limits use round-trip formatting in the invariant
        /// culture.
        /// </summary>
        private static DefaultMinMax CreateDefaultMinMaxForLREAL<T>(double min, double max) where T : struct
        {
            return new DefaultMinMax(() => { return "0"; }, () => { return min.ToString("R", CultureInfo.InvariantCulture); }, () => { return max.ToString("R", CultureInfo.InvariantCulture); });
        }

        /// <summary>
        /// Checks for binding.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The property value.</returns>
        private string CheckForBinding(string propertyName)
        {
            // Returns the element name of a binding on the named property, otherwise the raw
            // Source entry as text, and null when there is no collection. The fallback reads
            // Source whatever name is passed.
            if (this.Properties == null)
            {
                return null;
            }

            var binding =
               this.Properties.Where(prop => prop.Value is IBinding && prop.Name == propertyName)
                   .Select(prop => prop.Value)
                   .FirstOrDefault() as IBinding;

            if (binding != null)
            {
                return binding.ElementName;
            }

            return ((IPropertyCollectionCore)this.Properties)["Source"]?.ToString();
        }

        private bool CheckIsInvalid()
        {
            // Despite its name, returns true when the variable is valid: the stored name flag, the
            // handler's folder check and the type check must all pass.
            if (this.isValidName && this.variableServiceModelHandler.CheckFolderValid(this.FolderId) && this.CheckVariableTypeValid())
            {
                return true;
            }

            return false;
        }

        private bool CheckVariableTypeValid()
        {
            // Valid unless the UDT type's IsValidName or the variable parent's IsValidName is
            // false; both checks apply when both exist.
            bool isBase = true;

            if (this.UdtType != null)
            {
                isBase = this.UdtType.IsValidName;
            }

            if (this.Parent is IVariable)
            {
                isBase = isBase && (this.Parent as IVariable).IsValidName;
            }

            return isBase;
        }

        private string ConvertDateFormatToString(string dataType, string date)
        {
            // Tries the stored month/day/year form first, then a general parse, both in the
            // current culture, which also shapes the short-date output. Returns empty for other
            // types, for null and for unparsable text, which sends the InitialValue getter to the
            // raw value.
            if (dataType == "DATE") // Localization Ignore
            {
                DateTime dt;
                if (DateTime.TryParseExact(date, "MM/dd/yyyy", null, DateTimeStyles.None, out dt)) // Localization Ignore
                {
                    return dt.ToShortDateString();
                }

                if (DateTime.TryParse(date, out dt))
                {
                    return dt.ToShortDateString();
                }
            }

            if (dataType == "DATE_AND_TIME") // Localization Ignore
            {
                DateTime dt;
                if (DateTime.TryParseExact(date, "MM/dd/yyyy HH:mm:ss", null, DateTimeStyles.None, out dt))
                {
                    // The time part uses the current culture's short time pattern, which in en-US
                    // leaves out seconds.
                    return $"{dt.ToShortDateString()} {dt.ToShortTimeString()}";
                }


                if (DateTime.TryParse(date, out dt))
                {
                    return $"{dt.ToShortDateString()} {dt.ToShortTimeString()}";
                }
            }

            return string.Empty;
        }

        private List<string> GetAllDependentProperties(string propertyName)
        {
            var collection = new List<string>();
            // Maps a changed property to the properties to revalidate. ArrayEnabled affects
            // values, limits, size and address; Id and Source affect DataType and DeviceAddress;
            // BaseAddress affects DeviceAddress; anything else maps to itself.
            switch (propertyName)
            {
                case "ArrayEnabled":    // Localization Ignore
                    collection.Add("InitialValue");    // Localization Ignore
                    collection.Add("Min");  // Localization Ignore
                    collection.Add("Max");  // Localization Ignore
                    collection.Add("Size"); // Localization Ignore
                    collection.Add("ArrayEnabled"); // Localization Ignore
                    collection.Add("DeviceAddress");    // Localization Ignore
                    break;
                case "DataType":    // Localization Ignore
                    collection.Add("DataType"); // Localization Ignore
                    break;
                case "Id":  // Localization Ignore
                case VariablePropertyNames.Source: // Localization Ignore
                    collection.Add("DataType"); // Localization Ignore
                    collection.Add("DeviceAddress"); // Localization Ignore
                    break;
                case "BaseAddress": // Localization Ignore
                    collection.Add("DeviceAddress"); // Localization Ignore
                    break;
                default:
                    collection.Add(propertyName);
                    break;
            }

            return collection;
        }

        private List<string> GetNumnericDependentProperties(string propertyName)
        {
            var collection = new List<string>();
            // A change to any of InitialValue, Input Range, Max or Min revalidates InitialValue,
            // Min and Max together; Input Range itself is not in the returned list.
            if (propertyName == "InitialValue" || propertyName == "Input Range" || propertyName == "Max" || propertyName == "Min")// Localization Ignore
            {
                collection.Add("InitialValue");    // Localization Ignore
                collection.Add("Min");     // Localization Ignore
                collection.Add("Max");     // Localization Ignore
            }
            else
            {
                collection.AddRange(this.GetAllDependentProperties(propertyName));
            }

            return collection;
        }

        private Dictionary<string, object> GetPropertyCollection(IProperty property)
        {
            // Each bound property is saved as its name plus the binding's own save dictionary.
            return new Dictionary<string, object>
            {
                { "Name", property.Name }, { "Value", property.Value.GetSaveDictionary() }  // Localization No Action
            };
        }

        /// <summary>
        /// Names other than DriverId and EquipmentId return zero, as do variables whose Source is
        /// not bound or whose binding has no source values.
        /// </summary>
        private int GetSourceBindingProperty(string propertyName)
        {
            var bindingValue =
                this.Properties.Where(prop => prop.Value is IBinding && prop.Name == VariablePropertyNames.Source).Select(prop => prop.Value).
                    FirstOrDefault();

            if (bindingValue != null)
            {
                var iBindingValue = bindingValue as IBinding;
                if (iBindingValue != null)
                {
                    var properties = iBindingValue.Source?.SourceValue;

                    if (properties == null)
                    {
                        return 0;
                    }

                    if (propertyName == "DriverId") // Localization Ignore
                    {
                        int id = 0; // Localization Ignore

                        // int.TryParse leaves zero when the text is not an integer.
                        int.TryParse(properties["DriverId"].ToString(), out id);
                        return id;
                    }

                    if (propertyName == "EquipmentId") // Localization Ignore
                    {
                        int id = 0; // Localization Ignore

                        int.TryParse(properties["Expression"].ToString(), out id);
                        return id;
                    }
                }
            }

            return 0;
        }

        private List<string> GetStringDependentProperties(string propertyName)
        {
            var collection = new List<string>();
            // A change to EnableVariableLength revalidates InitialValue and Size, but
            // EnableVariableLength itself is not in the returned list.
            if (propertyName == "InitialValue" || propertyName == "Size" || propertyName == "EnableVariableLength") // Localization Ignore
            {
                collection.Add("InitialValue"); // Localization Ignore
                collection.Add("Size"); // Localization Ignore
            }
            else
            {
                collection.AddRange(this.GetAllDependentProperties(propertyName));
            }

            return collection;
        }

        private List<string> GetWStringDependentProperties(string propertyName)
        {
            var collection = new List<string>();
            // Same mapping as for STRING.
            if (propertyName == "InitialValue" || propertyName == "Size" || propertyName == "EnableVariableLength") // Localization Ignore
            {
                collection.Add("InitialValue"); // Localization Ignore
                collection.Add("Size"); // Localization Ignore
            }
            else
            {
                collection.AddRange(this.GetAllDependentProperties(propertyName));
            }

            return collection;
        }

        private void SetDriverValue(string value)
        {
            // Delegates the driver update to the handler; the Source setter calls it last.
            this.variableServiceModelHandler.SetDriverValue(value);
        }

        private void UpdateIsParent()
        {
            var oldParent = this._isParent;
            // A variable is a parent when it has elements, or when it is a UDT with a type
            // assigned. When the flag flips on a saved variable already in its collection, the
            // handler's count drops by one on becoming a parent and rises by one otherwise; for
            // example, adding the first element to a saved scalar applies -1.
            this._isParent = (this.Children != null && this.Children.Any()) || (this.VariableType == VariableTypes.UDT && this.UdtType != null);
            if (oldParent != this._isParent && this.Id > 0 && ((IVariableInternal)this).IsAddedInCollection)
            {
                this.variableServiceModelHandler.ChangeActualCount(this._isParent ? -1 : 1);
            }
        }

        /// <summary>
        /// Holds three text producers per type; the delegates run at each call, so DATE and
        /// DATE_AND_TIME defaults reflect the clock at that moment.
        /// </summary>
        [Serializable]
        private class DefaultMinMax
        {
            public DefaultMinMax(Func<string> getDefault, Func<string> getMin, Func<string> getMax)
            {
                this.GetDefault = getDefault;
                this.GetMin = getMin;
                this.GetMax = getMax;
            }

            public Func<string> GetDefault { get; private set; }

            public Func<string> GetMax { get; private set; }

            public Func<string> GetMin { get; private set; }
        }
    }
}
