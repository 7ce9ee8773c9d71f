/*
 * Models the data types of a symbols link: named basic types, structures, function blocks, arrays
 * and enumerations, held in lists that nest through groups. Each concrete type ends its
 * constructor by registering itself in its owner list, which is the group's list when it has a
 * group and otherwise the link's list. Property setters compare, store and then call
 * RaiseDataType, which marks the type modified before firing the event. ReplaceThisTypeByNewKind
 * swaps a type for one of another kind and walks the link's symbols and data types to point their
 * references at the new one. Arrays and enumerations own sub-objects, dimensions and values, that
 * report their changes back to their owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>The kind of a data type object.</summary>
    public enum ComplexDataTypeKind
    {
        /// <summary>
        /// Most names are aliases of the five values 23 to 27, so code that switches on the value
        /// treats, for example, __STRUCT, Structure and cdtkStructure alike; only
        /// SystemNamedBasicType, Structure32 and PersistentStructure have numbers of their own.
        /// </summary>
        Undefined_NamedBasicType = 23,
        Undefined_Enumeration = 24,
        Undefined_Array = 25,
        Undefined_Structure = 26,
        Undefined_FunctionBlock = 27,
        Basic = Undefined_NamedBasicType,
        EnumerationType = Undefined_Enumeration,
        ArrayType = Undefined_Array,
        StructureType = Undefined_Structure,
        FunctionBlockType = Undefined_FunctionBlock,
        NamedBasicType = Undefined_NamedBasicType,
        Integer = Undefined_NamedBasicType,
        __STRUCT = Undefined_Structure,
        ARRAY = Undefined_Array,
        ENUMERATION = Undefined_Enumeration,
        FUNCTION_BLOCK = Undefined_FunctionBlock,
        Structure = Undefined_Structure,
        Array = Undefined_Array,
        Enumeration = Undefined_Enumeration,
        FunctionBlock = Undefined_FunctionBlock,
        // The names the symbol screens use.
        cdtkNamedType = Undefined_NamedBasicType,
        cdtkEnumeration = Undefined_Enumeration,
        cdtkArray = Undefined_Array,
        cdtkStructure = Undefined_Structure,
        cdtkFunctionBlock = Undefined_FunctionBlock,
        NamedType = Undefined_NamedBasicType,
        UserNamedBasicType = Undefined_NamedBasicType,
        STRUCTURE = Undefined_Structure,
        SystemNamedBasicType = 28,
        Structure32 = 29,
        NamedBasic = Undefined_NamedBasicType,
        /// <summary>A structure held in retentive (persistent) memory.</summary>
        PersistentStructure = 30,
    }

    /// <summary>An item of a data type list: a data type or a group of data types.</summary>
    public abstract partial class DataTypeListItem : ItemBase
    {
        /// <summary>
        /// The group that holds the item; null when the item sits directly in the link's list.
        /// </summary>
        protected DataTypesGroup _GroupOwner;

        protected DataTypeListItem(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheID, TheName)
        {
            _GroupOwner = TheOwner;
        }

        public DataTypesGroup GroupOwner => _GroupOwner;

        /// <summary>
        /// Example: a type "Speed" in a top-level group "Motors" gives "Motors.Speed"; nested
        /// groups add one segment each.
        /// </summary>
        public override string FullName => _GroupOwner == null ? Name : _GroupOwner.FullName + "." + Name;

        /// <summary>
        /// Null when the item has neither a group nor a link, in which case Register and
        /// DetachFromOwner do nothing.
        /// </summary>
        public DataTypeList OwnerList => _GroupOwner != null ? _GroupOwner.DataTypes : _AttachedToLink?.DataTypes;

        /// <summary>
        /// Concrete constructors call this last, after their own fields are built, so the owner
        /// list never holds a half-built item.
        /// </summary>
        protected void Register()
        {
            OwnerList?.AddItem(this);
        }

        protected override void DetachFromOwner()
        {
            OwnerList?.RemoveItem(this);
        }
    }

    /// <summary>A group of data types.</summary>
    public partial class DataTypesGroup : DataTypeListItem
    {
        private readonly DataTypeList _DataTypes;

        public DataTypesGroup(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            // The child list is created before Register, so the group is complete when its owner
            // list receives it.
            _DataTypes = new DataTypeList(TheLink, this);
            Register();
        }

        public DataTypeList DataTypes => _DataTypes;

        /// <summary>The group that holds this one; null at the top of the link.</summary>
        public DataTypesGroup ParentGroup
        {
            get { return _GroupOwner; }
            set { MoveToGroup(value); }
        }

        public event ItemChangedEventHandler OnParentGroupChanged;

        protected override void OnDispose()
        {
            // Empties the group's own child list.
            _DataTypes.Clear();
        }
    }

    /// <summary>The data types and groups of a link or of a group.</summary>
    public partial class DataTypeList : ItemList<DataTypeListItem, DataTypeList>
    {
        private readonly IInternalSymbolsLink _Link;
        private readonly DataTypesGroup _Owner;

        public DataTypeList(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner)
        {
            _Link = TheLink;
            _Owner = TheOwner;
        }

        public DataTypesGroup Owner => _Owner;

        /// <summary>Every data type of the list and of its groups, depth first.</summary>
        public IEnumerable<DataTypeBase> AllDataTypes()
        {
            // Takes a snapshot of each level lazily, so the list may change while a caller is
            // still walking it. Groups are not yielded, only descended into: for [A, G{B, C}, D]
            // the order is A, B, C, D.
            foreach (DataTypeListItem Item in _Items.ToList())
            {
                DataTypeBase T = Item as DataTypeBase;
                if (T != null) yield return T;
                DataTypesGroup G = Item as DataTypesGroup;
                if (G != null)
                    foreach (DataTypeBase Sub in G.DataTypes.AllDataTypes()) yield return Sub;
            }
        }

        /// <summary>
        /// Linear search in the depth-first order above; returns the first match, or null.
        /// </summary>
        public DataTypeBase FindByID(string ID) => AllDataTypes().FirstOrDefault(x => x.ID == ID);
    }

    /// <summary>Base of the data types of a link.</summary>
    public abstract partial class DataTypeBase : DataTypeListItem
    {
        protected string _UserVisibleTypeName;
        protected bool _IsBlockMode;
        protected readonly RangeDefinition _Limits;

        protected DataTypeBase(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            // The range is created with this type as its owner; the named basic type subscribes to
            // its changes.
            _Limits = new RangeDefinition(this);
        }

        public event DataTypeEventHandler OnUserVisibleTypeNameChanged;
        public event DataTypeEventHandler OnBlockModeChanged;
        public event DataTypeEventHandler OnUnitChanged;
        public event DataTypeEventHandler OnSynchronousChanged;
        public event DataTypeEventHandler OnGroupOwnerChanged;
        public event DataTypeEventHandler OnAccessModeChanged;
        public event DataTypeEventHandler OnExternDataSizeChanged;
        public event DataTypeEventHandler OnBitsDefinitionChanged;
        public event DataTypeReplacedEventHandler OnDataTypeReplaced;

        protected void RaiseDataType(DataTypeEventHandler Handler)
        {
            // The type is marked modified before the handler runs, so handlers already see the
            // modified flag.
            SetModified();
            Handler?.Invoke(this);
        }

        private MultiLanguageString _Unit;
        private bool _Synchronous;
        private AccessMode _Access = AccessMode.Default;
        private string _BitsDefinition;
        private int _ExternDataSize;

        /// <summary>The unit of the values of the type; null when it has none.</summary>
        public MultiLanguageString Unit
        {
            get { return _Unit; }
            set { if (_Unit != value) { _Unit = value; RaiseDataType(OnUnitChanged); } }
        }

        /// <summary>Values of the type are exchanged at each cycle of the controller.</summary>
        public bool Synchronous
        {
            get { return _Synchronous; }
            set { if (_Synchronous != value) { _Synchronous = value; RaiseDataType(OnSynchronousChanged); } }
        }

        public AccessMode Access
        {
            get { return _Access; }
            set { if (_Access != value) { _Access = value; RaiseDataType(OnAccessModeChanged); } }
        }

        /// <summary>The names of the bits of the values, as the engineering tool gives them.</summary>
        public string BitsDefinition
        {
            get { return _BitsDefinition; }
            set { if (_BitsDefinition != value) { _BitsDefinition = value; RaiseDataType(OnBitsDefinitionChanged); } }
        }

        public abstract ComplexDataTypeKind Kind { get; }

        public string UserVisibleTypeName
        {
            // Falls back to Name while unset, and setting null restores that fallback. The setter
            // compares with the stored field, so setting the Name text while it is unset still
            // stores it and raises.
            get { return _UserVisibleTypeName ?? Name; }
            set
            {
                if (_UserVisibleTypeName == value) return;
                _UserVisibleTypeName = value;
                RaiseDataType(OnUserVisibleTypeNameChanged);
            }
        }

        /// <summary>The type is handled as one block of bytes by the controller.</summary>
        public bool IsBlockMode
        {
            get { return _IsBlockMode; }
            set
            {
                if (_IsBlockMode == value) return;
                _IsBlockMode = value;
                RaiseDataType(OnBlockModeChanged);
            }
        }

        public RangeDefinition Limits => _Limits;

        public RangeDefinition RangeDefinition => _Limits;

        /// <summary>Size of the type in the controller's memory, in bytes; 0 when unknown.</summary>
        public int ExternDataSize
        {
            get { return _ExternDataSize; }
            set { if (_ExternDataSize != value) { _ExternDataSize = value; RaiseDataType(OnExternDataSizeChanged); } }
        }

        /// <summary>The kind of symbol that a data type of this kind gives.</summary>
        public static DataTypeKind ConvertAsDataTypeKind(ComplexDataTypeKind TheKind)
        {
            // Maps by value, so aliases take the same branch; 28, 29 and 30 fall to the default,
            // and a function block gives DataTypeKind.FunctionBlock rather than an Undefined_
            // kind.
            switch (TheKind)
            {
                case ComplexDataTypeKind.Undefined_Structure: return DataTypeKind.Undefined_Structure;
                case ComplexDataTypeKind.Undefined_Array: return DataTypeKind.Undefined_Array;
                case ComplexDataTypeKind.Undefined_Enumeration: return DataTypeKind.Undefined_Enumeration;
                case ComplexDataTypeKind.Undefined_FunctionBlock: return DataTypeKind.FunctionBlock;
                default: return DataTypeKind.NamedBasicType;
            }
        }

        /// <summary>
        /// Replaces this type, in its list, by a new empty type of the given kind with the same ID,
        /// name, comment and origin, and points the link's symbols and fields at it.
        /// </summary>
        public DataTypeBase ReplaceThisTypeByNewKind(ComplexDataTypeKind NewKind)
        {
            // Asking for the current kind returns this type untouched and raises nothing.
            if (NewKind == Kind) return this;
            // The ID, link, owner, comment and origin are captured before Dispose so that the new
            // type can be built with them.
            string TheID = _ID;
            IInternalSymbolsLink Link = _AttachedToLink;
            DataTypesGroup Owner = _GroupOwner;
            // A fresh copy of the comment, so the new type does not share the old comment object.
            MultiLanguageString OldComment = new MultiLanguageString();
            OldComment.CloneFrom(_Comment);
            OriginType OldOrigin = Origin;
            Dispose();
            DataTypeBase NewType;
            // Each constructor registers the new type in Owner's list, or in the link's list when
            // Owner is null; the aliases and the values 28 to 30 give a named basic type.
            switch (NewKind)
            {
                case ComplexDataTypeKind.Undefined_Structure: NewType = new StructureDataType(Link, Owner, TheID, _Name); break;
                case ComplexDataTypeKind.Undefined_Array: NewType = new ArrayDataType(Link, Owner, TheID, _Name); break;
                case ComplexDataTypeKind.Undefined_Enumeration: NewType = new EnumerationDataType(Link, Owner, TheID, _Name); break;
                case ComplexDataTypeKind.Undefined_FunctionBlock: NewType = new FunctionBlockDataType(Link, Owner, TheID, _Name); break;
                default: NewType = new NamedBasicDataType(Link, Owner, TheID, _Name); break;
            }
            NewType.Comment.CloneFrom(OldComment);
            NewType.Origin = OldOrigin;
            // The event fires with the old and new types before any reference is moved, so
            // handlers still see symbols pointing at the old type.
            OnDataTypeReplaced?.Invoke(this, NewType);
            if (Link != null)
            {
                // Example: an enumeration "Mode" used by a symbol, a structure field and an
                // array's element type becomes a structure "Mode" with the same ID, and all three
                // now point at the new type.
                foreach (Symbol S in Link.Symbols.AllSymbols())
                    if (S.AttachedType == this) S.AttachedType = NewType;
                // Walks the groups too; the new type is visited as well and finds no reference to
                // the old one.
                foreach (DataTypeBase T in Link.DataTypes.AllDataTypes())
                    T.ReplaceReferences(this, NewType);
            }
            return NewType;
        }

        /// <summary>Points the parts of this type that use OldType at NewType.</summary>
        protected internal virtual void ReplaceReferences(DataTypeBase OldType, DataTypeBase NewType)
        {
        }
    }

    /// <summary>A basic kind under a name of its own, possibly with a range.</summary>
    public partial class NamedBasicDataType : DataTypeBase
    {
        private DataTypeKind _OverridenType;

        /// <summary>
        /// ID is null and the name is the kind's enum name, for example Int16 gives "Int16".
        /// </summary>
        public NamedBasicDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, DataTypeKind TheKind)
            : base(TheLink, TheOwner, null, TheKind.ToString())
        {
            _OverridenType = TheKind;
            // Range edits raise OnRangeDefinitionChanged and mark the type modified; both
            // constructors wire this before Register.
            _Limits.OnChanged += () => RaiseDataType(OnRangeDefinitionChanged);
            Register();
        }

        /// <summary>
        /// _OverridenType stays at the enum's zero value until set.
        /// </summary>
        public NamedBasicDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            _Limits.OnChanged += () => RaiseDataType(OnRangeDefinitionChanged);
            Register();
        }

        public event DataTypeEventHandler OnOverridenTypeChanged;
        public event DataTypeEventHandler OnStringLengthChanged;
        public event DataTypeEventHandler OnRangeDefinitionChanged;

        public override ComplexDataTypeKind Kind => ComplexDataTypeKind.Undefined_NamedBasicType;

        /// <summary>The basic kind that this named type stands for.</summary>
        public DataTypeKind OverridenType
        {
            get { return _OverridenType; }
            set
            {
                if (_OverridenType == value) return;
                _OverridenType = value;
                RaiseDataType(OnOverridenTypeChanged);
            }
        }

        private int _StringLength;

        public int StringLength
        {
            get { return _StringLength; }
            set
            {
                if (_StringLength == value) return;
                _StringLength = value;
                RaiseDataType(OnStringLengthChanged);
            }
        }
    }

    /// <summary>A structure: an ordered list of fields.</summary>
    public partial class StructureDataType : DataTypeBase
    {
        protected readonly FieldList _Fields;

        public StructureDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : this(TheLink, TheOwner, TheID, TheName, true)
        {
        }

        /// <summary>
        /// DoRegister false lets a derived class build its own fields first and register itself
        /// afterwards.
        /// </summary>
        protected StructureDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName, bool DoRegister)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            // Its own fields carry no direction; the function block adds the directed lists.
            _Fields = new FieldList(this, FieldListDirection.Undefined);
            if (DoRegister) Register();
        }

        public override ComplexDataTypeKind Kind => ComplexDataTypeKind.Undefined_Structure;

        public FieldList Fields => _Fields;

        /// <summary>Every field of the type, in order.</summary>
        public virtual IEnumerable<Field> AllFields => _Fields.Cast<Field>();

        protected internal override void ReplaceReferences(DataTypeBase OldType, DataTypeBase NewType)
        {
            // Uses the Field setter, so each repointed field reports its own change.
            foreach (Field F in AllFields)
                if (F.AttachedType == OldType) F.AttachedType = NewType;
        }
    }

    /// <summary>A function block: input, output and in-out fields beside its own.</summary>
    public partial class FunctionBlockDataType : StructureDataType
    {
        private readonly FieldList _InputFields;
        private readonly FieldList _OutputFields;
        private readonly FieldList _InOutFields;

        public FunctionBlockDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName, false)
        {
            _InputFields = new FieldList(this, FieldListDirection.Input);
            _OutputFields = new FieldList(this, FieldListDirection.Output);
            _InOutFields = new FieldList(this, FieldListDirection.InOut);
            Register();
        }

        public override ComplexDataTypeKind Kind => ComplexDataTypeKind.Undefined_FunctionBlock;

        public FieldList InputFields => _InputFields;
        public FieldList OutputFields => _OutputFields;
        public FieldList InOutFields => _InOutFields;

        /// <summary>
        /// Order: inputs, outputs, in-outs, then the block's own fields.
        /// </summary>
        public override IEnumerable<Field> AllFields =>
            _InputFields.Cast<Field>().Concat(_OutputFields.Cast<Field>()).Concat(_InOutFields.Cast<Field>()).Concat(_Fields.Cast<Field>());
    }

    /// <summary>An array: its dimensions and the type of its elements.</summary>
    public partial class ArrayDataType : DataTypeBase
    {
        private readonly ArrayDimensionList _Dimensions;
        private DataTypeKind _DimensionTypeKind;
        private DataTypeBase _DimensionAttachedType;
        private int _StringLength;
        private string _ElementUserVisibleTypeName;

        /// <summary>
        /// A type with neither ID nor name.
        /// </summary>
        public ArrayDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner)
            : this(TheLink, TheOwner, null, null)
        {
        }

        public ArrayDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheName)
            : this(TheLink, TheOwner, null, TheName)
        {
        }

        public ArrayDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            _Dimensions = new ArrayDimensionList(this);
            Register();
        }

        public event DataTypeEventHandler OnNumberOfDimensionsChanged;
        public event DataTypeEventHandler OnDimensionChanged;
        public event DataTypeEventHandler OnDataTypeKindChanged;
        public event DataTypeEventHandler OnAttachedTypeChanged;
        public event DataTypeEventHandler OnStringLengthChanged;
        public event DataTypeEventHandler OnElementUserVisibleTypeNameChanged;

        public override ComplexDataTypeKind Kind => ComplexDataTypeKind.Undefined_Array;

        public ArrayDimensionList Dimensions => _Dimensions;

        /// <summary>The basic kind of the elements, when they have no data type of their own.</summary>
        public DataTypeKind DimensionTypeKind
        {
            // An attached element type wins: with a structure attached, the result is
            // Undefined_Structure whatever kind is stored.
            get { return _DimensionAttachedType != null ? ConvertAsDataTypeKind(_DimensionAttachedType.Kind) : _DimensionTypeKind; }
            set
            {
                // Setting a kind always detaches the element type; it returns early only when
                // nothing is attached and the kind is the same. Setting the same kind while a type
                // is attached still detaches it and raises OnDataTypeKindChanged, not
                // OnAttachedTypeChanged.
                if (_DimensionAttachedType == null && _DimensionTypeKind == value) return;
                _DimensionAttachedType = null;
                _DimensionTypeKind = value;
                RaiseDataType(OnDataTypeKindChanged);
            }
        }

        public DataTypeKind DataTypeKind
        {
            get { return DimensionTypeKind; }
            set { DimensionTypeKind = value; }
        }

        public DataTypeBase AttachedType
        {
            get { return DimensionAttachedType; }
            set { DimensionAttachedType = value; }
        }

        /// <summary>The data type of the elements.</summary>
        public DataTypeBase DimensionAttachedType
        {
            get { return _DimensionAttachedType; }
            set
            {
                // The stored kind is left alone, so setting null makes the getter above fall back
                // to it.
                if (_DimensionAttachedType == value) return;
                _DimensionAttachedType = value;
                RaiseDataType(OnAttachedTypeChanged);
            }
        }

        public int StringLength
        {
            get { return _StringLength; }
            set
            {
                if (_StringLength == value) return;
                _StringLength = value;
                RaiseDataType(OnStringLengthChanged);
            }
        }

        public string ElementUserVisibleTypeName
        {
            // Explicit name first, else the attached type's Name, else the stored kind's enum
            // name.
            get { return _ElementUserVisibleTypeName ?? (_DimensionAttachedType != null ? _DimensionAttachedType.Name : _DimensionTypeKind.ToString()); }
            set
            {
                if (_ElementUserVisibleTypeName == value) return;
                _ElementUserVisibleTypeName = value;
                RaiseDataType(OnElementUserVisibleTypeNameChanged);
            }
        }

        public int NumberOfDimensions => _Dimensions.Count;

        /// <summary>Number of elements: the product of the dimensions' counts.</summary>
        public int NumberOfElements => _Dimensions.Count == 0 ? 0 : _Dimensions.Aggregate(1, (n, d) => n * d.Count);

        internal void AddDimension(ArrayDimension TheDimension)
        {
            // Called from the ArrayDimension constructor, so a new dimension joins its array and
            // raises both list and array events.
            _Dimensions.AddDimension(TheDimension);
            RaiseDataType(OnNumberOfDimensionsChanged);
        }

        internal void RemoveDimension(ArrayDimension TheDimension)
        {
            // Raises only when the dimension was in the list.
            if (_Dimensions.RemoveDimension(TheDimension)) RaiseDataType(OnNumberOfDimensionsChanged);
        }

        internal void DimensionChanged()
        {
            RaiseDataType(OnDimensionChanged);
        }

        /// <summary>The indexes of every element, the last dimension running fastest.</summary>
        public IEnumerable<int[]> AllIndexes()
        {
            // Yields nothing when the array has no dimension or when any count is zero or below.
            if (_Dimensions.Count == 0) yield break;
            int[] Current = _Dimensions.Select(d => d.FirstIndex).ToArray();
            if (_Dimensions.Any(d => d.Count <= 0)) yield break;
            // Works like an odometer: the last index is incremented and carries leftward on wrap.
            // Example: dimensions 1..2 and 0..1 yield [1,0], [1,1], [2,0], [2,1].
            while (true)
            {
                // A copy is yielded because Current is changed in place on the next step.
                yield return (int[])Current.Clone();
                int k = _Dimensions.Count - 1;
                while (k >= 0)
                {
                    Current[k]++;
                    if (Current[k] <= _Dimensions[k].LastIndex) break;
                    Current[k] = _Dimensions[k].FirstIndex;
                    k--;
                }
                // k below zero means the first dimension wrapped too, so every element was
                // yielded.
                if (k < 0) yield break;
            }
        }

        protected internal override void ReplaceReferences(DataTypeBase OldType, DataTypeBase NewType)
        {
            // Goes through the property so that OnAttachedTypeChanged fires and the type is marked
            // modified.
            if (_DimensionAttachedType == OldType) DimensionAttachedType = NewType;
        }
    }

    public delegate void ArrayDimensionEventHandler(ArrayDimensionList TheList, ArrayDimension TheDimension);

    /// <summary>The dimensions of an array, in order.</summary>
    public partial class ArrayDimensionList : IEnumerable<ArrayDimension>
    {
        private readonly ArrayDataType _Owner;
        private readonly List<ArrayDimension> _Items = new List<ArrayDimension>();

        internal ArrayDimensionList(ArrayDataType TheOwner)
        {
            _Owner = TheOwner;
        }

        public event ArrayDimensionEventHandler OnDimensionAdded;
        public event ArrayDimensionEventHandler OnDimensionRemoving;

        public ArrayDataType Owner => _Owner;

        public int Count => _Items.Count;

        public ArrayDimension this[int Index] => _Items[Index];

        public int IndexOf(ArrayDimension TheDimension) => _Items.IndexOf(TheDimension);

        internal void AddDimension(ArrayDimension TheDimension)
        {
            _Items.Add(TheDimension);
            // The list's event fires before the array raises OnNumberOfDimensionsChanged.
            OnDimensionAdded?.Invoke(this, TheDimension);
        }

        internal bool RemoveDimension(ArrayDimension TheDimension)
        {
            if (!_Items.Contains(TheDimension)) return false;
            // Fires while the dimension is still in the list, so handlers can read its position.
            OnDimensionRemoving?.Invoke(this, TheDimension);
            return _Items.Remove(TheDimension);
        }

        /// <summary>Removes the dimension from the array.</summary>
        public void Remove(ArrayDimension TheDimension)
        {
            // Goes through the dimension's Dispose, which calls the array's RemoveDimension, so
            // the array's event fires as well; dimensions of other arrays are ignored.
            if (TheDimension != null && _Items.Contains(TheDimension)) TheDimension.Dispose();
        }

        /// <summary>Moves the dimension to the position NewOrder (0 to Count - 1).</summary>
        public void ChangeDimensionOrderTo(int NewOrder, ArrayDimension TheDimension)
        {
            // NewOrder is checked against the count before removal, so it must be between 0 and
            // Count - 1. Example: [A, B, C] with C moved to 0 gives [C, A, B]; a dimension not in
            // the list changes nothing.
            if (NewOrder < 0 || NewOrder >= _Items.Count || !_Items.Remove(TheDimension)) return;
            _Items.Insert(NewOrder, TheDimension);
            // Reordering raises OnDimensionChanged, not the added or removing events.
            _Owner.DimensionChanged();
        }

        public IEnumerator<ArrayDimension> GetEnumerator() => _Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _Items.GetEnumerator();
    }

    /// <summary>One dimension of an array: its first index and its number of elements.</summary>
    public partial class ArrayDimension
    {
        private readonly ArrayDataType _Owner;
        private int _FirstIndex;
        private int _Count;

        /// <summary>A dimension of one element at index 0, added to the array.</summary>
        public ArrayDimension(ArrayDataType TheOwner) : this(TheOwner, 0, 1)
        {
        }

        public ArrayDimension(ArrayDataType TheOwner, int TheFirstIndex, int TheCount)
        {
            _Owner = TheOwner;
            _FirstIndex = TheFirstIndex;
            _Count = TheCount;
            // The dimension adds itself to the array at once; with a null owner it stays detached
            // and its Order is 0.
            _Owner?.AddDimension(this);
        }

        public ArrayDataType Owner => _Owner;

        /// <summary>The array the dimension belongs to.</summary>
        public ArrayDataType BelongsTo => _Owner;

        /// <summary>The position of the dimension in its array, from 0.</summary>
        public int Order => _Owner == null ? 0 : _Owner.Dimensions.IndexOf(this);

        public int FirstIndex
        {
            get { return _FirstIndex; }
            // Changing the first index keeps Count, so LastIndex moves along with it.
            set { if (_FirstIndex != value) { _FirstIndex = value; _Owner?.DimensionChanged(); } }
        }

        public int Count
        {
            get { return _Count; }
            set { if (_Count != value) { _Count = value; _Owner?.DimensionChanged(); } }
        }

        public int StartIndex
        {
            get { return FirstIndex; }
            set { FirstIndex = value; }
        }

        public int Size
        {
            get { return Count; }
            set { Count = value; }
        }

        public int LastIndex
        {
            // Example: FirstIndex 1 and Count 10 give 10; setting LastIndex to 5 then gives Count
            // 5, and a value below FirstIndex - 1 gives a negative count.
            get { return _FirstIndex + _Count - 1; }
            set { Count = value - _FirstIndex + 1; }
        }

        public void Dispose()
        {
            // Leaves the array, but the owner reference is kept.
            _Owner?.RemoveDimension(this);
        }

        /// <summary>
        /// Example: "1..10" for FirstIndex 1 and Count 10.
        /// </summary>
        public override string ToString() => _FirstIndex + ".." + LastIndex;
    }

    /// <summary>An enumeration: a base kind and a sorted list of named values.</summary>
    public partial class EnumerationDataType : DataTypeBase
    {
        /// <summary>
        /// A new enumeration starts on Int16 values.
        /// </summary>
        private DataTypeKind _BaseOfType = DataTypeKind.Int16;
        private readonly EnumerationValuesList _Values;

        public EnumerationDataType(IInternalSymbolsLink TheLink, DataTypesGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            _Values = new EnumerationValuesList(this);
            // Edits to any value reach the type as OnEnumerationChanged and mark it modified.
            _Values.OnElementChanged += () => RaiseDataType(OnEnumerationChanged);
            Register();
        }

        public event DataTypeEventHandler OnBaseTypeChanged;
        public event DataTypeEventHandler OnSizeChanged;
        public event DataTypeEventHandler OnEnumerationChanged;

        private int _Size;

        /// <summary>Size of a value in the controller, in bytes; 0 when the base kind tells it.</summary>
        public int Size
        {
            get { return _Size; }
            set { if (_Size != value) { _Size = value; RaiseDataType(OnSizeChanged); } }
        }

        public override ComplexDataTypeKind Kind => ComplexDataTypeKind.Undefined_Enumeration;

        /// <summary>The basic kind of the values.</summary>
        public DataTypeKind BaseOfType
        {
            get { return _BaseOfType; }
            set
            {
                if (_BaseOfType == value) return;
                _BaseOfType = value;
                RaiseDataType(OnBaseTypeChanged);
            }
        }

        public EnumerationValuesList Values => _Values;

        protected override void OnDispose()
        {
            _Values.Dispose();
        }
    }

    /// <summary>One named value of an enumeration.</summary>
    public partial class ValueOfEnumerationDataType : IDisposable
    {
        private string _Name;
        private object _Value;
        private readonly MultiLanguageString _Comment = new MultiLanguageString();

        public ValueOfEnumerationDataType(string TheName, object TheValue)
        {
            _Name = TheName;
            _Value = TheValue;
            // Comment edits count as a change of the value entry.
            _Comment.OnChanged += () => OnElementChanged?.Invoke();
        }

        internal event InternalSubElementEventHandler OnElementChanged;

        public string Name
        {
            get { return _Name; }
            set { if (_Name != value) { _Name = value; OnElementChanged?.Invoke(); } }
        }

        public object Value
        {
            get { return _Value; }
            // object.Equals compares boxed values by content, so assigning another boxed 3 over 3
            // raises nothing.
            set { if (!Equals(_Value, value)) { _Value = value; OnElementChanged?.Invoke(); } }
        }

        public MultiLanguageString Comment => _Comment;

        public MultiLanguageString Description => _Comment;

        internal ValueOfEnumerationDataType Clone(EnumerationDataType TheOwner)
        {
            // The copy gets its own comment, cloned, and starts with no subscriber to
            // OnElementChanged.
            ValueOfEnumerationDataType Copy = new ValueOfEnumerationDataType(_Name, _Value);
            Copy._Comment.CloneFrom(_Comment);
            return Copy;
        }

        public override bool Equals(object obj)
        {
            ValueOfEnumerationDataType Other = obj as ValueOfEnumerationDataType;
            // Name and value decide equality; the comment is ignored.
            return Other != null && Other._Name == _Name && Equals(Other._Value, _Value);
        }

        /// <summary>
        /// Consistent with Equals: a null name hashes like an empty one and a null value counts as
        /// 0.
        /// </summary>
        public override int GetHashCode() => (_Name ?? string.Empty).GetHashCode() ^ (_Value?.GetHashCode() ?? 0);

        public void Dispose()
        {
            // Drops the subscribers, so the enumeration no longer hears changes of this entry.
            OnElementChanged = null;
        }
    }
}
