using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>How a symbol reaches its value through a pointer.</summary>
    public enum IndirectAccessMode
    {
        NoIndirectAccess = 0,
        DirectMode = NoIndirectAccess,
        NotIndirect = NoIndirectAccess,
        IndirectBeginsDirect,
        PointerBasedMode = IndirectBeginsDirect,
        /// <summary>The value is reached through a 32-bit pointer.</summary>
        DWordAccess,
        // The names the symbol screens use.
        Direct = NoIndirectAccess,
        IndirectAddress = IndirectBeginsDirect,
        Pointer = DWordAccess,
        ParentIndirectAddress = 3,
        ParentIndirectAddressPlusIndirectAddress = 4,
    }

    /// <summary>Whether a symbol has a fixed location in the controller.</summary>
    public enum LocatingType
    {
        NoLocatingSet = 0,
        Unlocated,
        Located,
        // The names the symbol screens use.
        UnlocatedOnly = Unlocated,
        LocatedOnly = Located,
        LocatedAndUnlocated = 3,
    }

    /// <summary>The name by which the controller finds a symbol that has no fixed location.</summary>
    public partial class UnlocatedAddress
    {
        private string _Name = string.Empty;
        private uint _OffSet;

        internal event InternalSubElementEventHandler OnChanged;

        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name == (value ?? string.Empty)) return;
                _Name = value ?? string.Empty;
                OnChanged?.Invoke();
            }
        }

        /// <summary>The offset inside the parent is used to reach the value.</summary>
        public bool InternalAddressing { get; set; }

        public void SetOffSetForInternalAddressing(uint OffSet) { _OffSet = OffSet; InternalAddressing = true; }

        public uint GetOffSetForInternalAddressing() => _OffSet;

        public override string ToString() => _Name;
    }

    /// <summary>
    /// Where a symbol, a sub-symbol or a field lives in the controller: a fixed location
    /// (LocatedType, NetworkAddress) or a name (UnlocatedAddress), reached directly or through a
    /// pointer.
    /// </summary>
    public partial class SymbolAddress
    {
        private readonly UnlocatedAddress _UnlocatedAddress = new UnlocatedAddress();
        private bool _IsLocated;
        private LocatingType _LocatedType;
        private string _NetworkAddress;
        private IndirectAccessMode _Indirect;

        public SymbolAddress()
        {
            _UnlocatedAddress.OnChanged += Changed;
        }

        public event SymbolAddressEventHandler OnAddressChanged;

        private void Changed()
        {
            OnAddressChanged?.Invoke(this);
        }

        public bool IsLocated
        {
            get { return _IsLocated; }
            set { if (_IsLocated != value) { _IsLocated = value; Changed(); } }
        }

        public LocatingType LocatedType
        {
            get { return _LocatedType; }
            set { if (_LocatedType != value) { _LocatedType = value; Changed(); } }
        }

        public string NetworkAddress
        {
            get { return _NetworkAddress; }
            set { if (_NetworkAddress != value) { _NetworkAddress = value; Changed(); } }
        }

        public IndirectAccessMode Indirect
        {
            get { return _Indirect; }
            set { if (_Indirect != value) { _Indirect = value; Changed(); } }
        }

        public UnlocatedAddress UnlocatedAddress => _UnlocatedAddress;

        public void CopyFrom(SymbolAddress From)
        {
            _IsLocated = From._IsLocated;
            _LocatedType = From._LocatedType;
            _NetworkAddress = From._NetworkAddress;
            _Indirect = From._Indirect;
            _UnlocatedAddress.Name = From._UnlocatedAddress.Name;
            _UnlocatedAddress.SetOffSetForInternalAddressing(From._UnlocatedAddress.GetOffSetForInternalAddressing());
            _UnlocatedAddress.InternalAddressing = From._UnlocatedAddress.InternalAddressing;
            OnAddressChanged?.Invoke(this);
        }

        public override string ToString()
        {
            if (IsLocated) return NetworkAddress ?? string.Empty;
            return _UnlocatedAddress.Name;
        }
    }

    /// <summary>An item of a symbol list: a symbol or a group of symbols.</summary>
    public abstract partial class SymbolsListItem : ItemBase
    {
        protected SymbolsGroup _GroupOwner;

        protected SymbolsListItem(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheID, TheName)
        {
            _GroupOwner = TheOwner;
        }

        /// <summary>The group that holds the item, null at the top of the link.</summary>
        public SymbolsGroup GroupOwner
        {
            get { return _GroupOwner; }
            set
            {
                if (_GroupOwner == value) return;
                OwnerIsChanging = true;
                try
                {
                    DetachFromOwner();
                    _GroupOwner = value;
                    Register();
                }
                finally
                {
                    OwnerIsChanging = false;
                }
                RaiseChanged(OnGroupOwnerChanged);
                OnOwnerChanged();
            }
        }

        /// <summary>The names of the groups above and the item's own, joined by dots.</summary>
        public override string FullName => _GroupOwner == null ? Name : _GroupOwner.FullName + "." + Name;

        public event ItemChangedEventHandler OnGroupOwnerChanged;

        protected virtual void OnOwnerChanged()
        {
        }

        /// <summary>The kind of a symbol; a group has none.</summary>
        public virtual DataTypeKind DataTypeKind
        {
            get { return DataTypeKind.Undefined; }
            set { throw new InvalidOperationException("A group of symbols has no data type"); }
        }

        /// <summary>The data type of a symbol; a group has none.</summary>
        public virtual DataTypeBase AttachedType
        {
            get { return null; }
            set { throw new InvalidOperationException("A group of symbols has no data type"); }
        }

        public virtual int StringLength
        {
            get { return 0; }
            set { throw new InvalidOperationException("A group of symbols has no data type"); }
        }

        public virtual AccessMode Access
        {
            get { return AccessMode.Default; }
            set { throw new InvalidOperationException("A group of symbols has no access"); }
        }

        /// <summary>The list that holds this item.</summary>
        public SymbolList OwnerList => _GroupOwner != null ? _GroupOwner.Symbols : _AttachedToLink?.Symbols;

        protected void Register()
        {
            OwnerList?.AddItem(this);
        }

        protected override void DetachFromOwner()
        {
            OwnerList?.RemoveItem(this);
        }
    }

    /// <summary>A group of symbols, holding symbols and other groups.</summary>
    public partial class SymbolsGroup : SymbolsListItem
    {
        private readonly SymbolList _Symbols;

        /// <summary>A group that stands in no list, used to collect symbols apart.</summary>
        public SymbolsGroup(IInternalSymbolsLink TheLink) : base(TheLink, null, null, null)
        {
            _Symbols = new SymbolList(TheLink, this);
        }

        public SymbolsGroup(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            _Symbols = new SymbolList(TheLink, this);
            Register();
        }

        public SymbolList Symbols => _Symbols;

        /// <summary>The group that holds this one; null at the top of the link.</summary>
        public SymbolsGroup ParentGroup
        {
            get { return GroupOwner; }
            set { GroupOwner = value; }
        }

        public event SymbolsGroupEventHandler OnParentGroupChanged;

        protected override void OnOwnerChanged()
        {
            OnParentGroupChanged?.Invoke(this);
        }

        protected override void OnDispose()
        {
            _Symbols.Clear();
        }
    }

    /// <summary>
    /// What a symbol and a sub-symbol share: a kind or an attached data type, an access, a
    /// range, an address and, for a structure or an array, sub-symbols.
    /// </summary>
    public abstract partial class SymbolBase : SymbolsListItem
    {
        protected DataTypeKind _DataTypeKind;
        protected DataTypeBase _AttachedType;
        protected int _StringLength;
        protected string _UserVisibleTypeName;
        protected AccessMode _Access = AccessMode.Default;
        protected readonly SymbolAddress _Address = new SymbolAddress();
        protected RangeDefinition _Limits;
        private SubSymbolList _SubSymbols;

        protected SymbolBase(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner, string TheID, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            _Limits = new RangeDefinition(this);
            _Limits.OnChanged += () => RaiseChanged(OnSymbolRangeDefinitionChanged);
            _Address.OnAddressChanged += a => RaiseChanged(OnAddressChanged);
        }

        public event ItemChangedEventHandler OnUserVisibleTypeNameChanged;
        public event ItemChangedEventHandler OnValueModificationRateChanged;
        public event ItemChangedEventHandler OnAccessModeChanged;
        public event ItemChangedEventHandler OnSymbolDataTypeChanged;
        public event ItemChangedEventHandler OnDataTypeKindChanged;
        public event ItemChangedEventHandler OnStringLengthChanged;
        public event ItemChangedEventHandler OnAddressChanged;
        public event ItemChangedEventHandler OnSymbolRangeDefinitionChanged;
        public event ItemChangedEventHandler OnBitsDefinitionChanged;
        public event ItemChangedEventHandler OnSynchronousChanged;
        public event ItemChangedEventHandler OnUnitChanged;

        private MultiLanguageString _Unit;
        private bool _Synchronous;
        private string _BitsDefinition;

        /// <summary>The unit of the value ("mm", "°C"), in several languages; null when it has none.</summary>
        public MultiLanguageString Unit
        {
            get { return _Unit; }
            set { if (_Unit != value) { _Unit = value; RaiseChanged(OnUnitChanged); } }
        }

        /// <summary>The value is exchanged at each cycle of the controller.</summary>
        public bool Synchronous
        {
            get { return _Synchronous; }
            set { if (_Synchronous != value) { _Synchronous = value; RaiseChanged(OnSynchronousChanged); } }
        }

        /// <summary>The names of the bits of the value, as the engineering tool gives them.</summary>
        public string BitsDefinition
        {
            get { return _BitsDefinition; }
            set { if (_BitsDefinition != value) { _BitsDefinition = value; RaiseChanged(OnBitsDefinitionChanged); } }
        }

        /// <summary>The kind of the symbol; the attached type's kind when it has one.</summary>
        public override DataTypeKind DataTypeKind
        {
            get { return _AttachedType != null ? DataTypeBase.ConvertAsDataTypeKind(_AttachedType.Kind) : _DataTypeKind; }
            set
            {
                if (_AttachedType == null && _DataTypeKind == value) return;
                _AttachedType = null;
                _DataTypeKind = value;
                _SubSymbols = null;
                RaiseChanged(OnDataTypeKindChanged);
            }
        }

        public DataTypeKind SymbolTypeKind
        {
            get { return DataTypeKind; }
            set { DataTypeKind = value; }
        }

        /// <summary>The data type of a symbol of structure, array, enumeration or named type.</summary>
        public override DataTypeBase AttachedType
        {
            get { return _AttachedType; }
            set
            {
                if (_AttachedType == value) return;
                _AttachedType = value;
                _SubSymbols = null;
                if (value == null) _DataTypeKind = DataTypeKind.Undefined;
                RaiseChanged(OnSymbolDataTypeChanged);
            }
        }

        public override int StringLength
        {
            get { return _StringLength; }
            set { if (_StringLength != value) { _StringLength = value; RaiseChanged(OnStringLengthChanged); } }
        }

        /// <summary>The type name as the engineering tool shows it.</summary>
        public string UserVisibleTypeName
        {
            get { return _UserVisibleTypeName ?? (_AttachedType != null ? _AttachedType.Name : _DataTypeKind.ToString()); }
            set
            {
                if (_UserVisibleTypeName == value) return;
                _UserVisibleTypeName = value;
                RaiseChanged(OnUserVisibleTypeNameChanged);
            }
        }

        public override AccessMode Access
        {
            get { return _Access; }
            set
            {
                if (_Access == value) return;
                _Access = value;
                RaiseChanged(OnAccessModeChanged);
            }
        }

        private int _ValueModificationRate;

        public int ValueModificationRate
        {
            get { return _ValueModificationRate; }
            set
            {
                if (_ValueModificationRate == value) return;
                _ValueModificationRate = value;
                RaiseChanged(OnValueModificationRateChanged);
            }
        }

        public SymbolAddress Address => _Address;

        public SymbolAddress SymbolAddress => _Address;

        public RangeDefinition Limits => _Limits;

        public RangeDefinition RangeDefinition => _Limits;

        /// <summary>True when the symbol is of a structure or an array, so it has sub-symbols.</summary>
        public bool ManageSubElements => _AttachedType is StructureDataType || _AttachedType is ArrayDataType;

        /// <summary>
        /// A structure gives one sub-symbol per field, an array one per element; they are built on
        /// first use and rebuilt when the type changes.
        /// </summary>
        public SubSymbolList SubSymbols
        {
            get
            {
                if (_SubSymbols == null) _SubSymbols = BuildSubSymbols();
                return _SubSymbols;
            }
        }

        private SubSymbolList BuildSubSymbols()
        {
            SubSymbolList Result = new SubSymbolList();
            StructureDataType Structure = _AttachedType as StructureDataType;
            if (Structure != null)
            {
                foreach (Field AField in Structure.AllFields)
                    Result.Add(new FieldSubSymbol(this, AField));
            }
            ArrayDataType Array = _AttachedType as ArrayDataType;
            if (Array != null)
            {
                foreach (int[] Indexes in Array.AllIndexes())
                    Result.Add(new ArraySubSymbol(this, Array, Indexes));
            }
            return Result;
        }
    }

    /// <summary>A symbol of the link.</summary>
    public partial class Symbol : SymbolBase
    {
        public Symbol(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner, DataTypeKind TheKind, string TheName)
            : this(TheLink, TheOwner, null, TheKind, TheName)
        {
        }

        public Symbol(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner, DataTypeBase TheType, string TheName)
            : base(TheLink, TheOwner, null, TheName)
        {
            _AttachedType = TheType;
            if (TheType != null) _DataTypeKind = DataTypeBase.ConvertAsDataTypeKind(TheType.Kind);
            Register();
        }

        public Symbol(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner, string TheID, DataTypeKind TheKind, string TheName)
            : base(TheLink, TheOwner, TheID, TheName)
        {
            _DataTypeKind = TheKind;
            Register();
        }

    }

    /// <summary>A part of a symbol: a field of a structure or an element of an array.</summary>
    public abstract partial class SubSymbol : SymbolBase
    {
        private readonly SymbolBase _Parent;

        protected SubSymbol(SymbolBase TheParent, string TheName)
            : base(TheParent.AttachedToLink, null, TheParent.ID + "." + TheName, TheName)
        {
            _Parent = TheParent;
        }

        public SymbolBase ParentSymbol => _Parent;

        protected override void DetachFromOwner()
        {
        }
    }

    /// <summary>The sub-symbol of one field of a structure.</summary>
    public partial class FieldSubSymbol : SubSymbol
    {
        private readonly Field _Field;

        public FieldSubSymbol(SymbolBase TheParent, Field TheField) : base(TheParent, TheField.Name)
        {
            _Field = TheField;
            _DataTypeKind = TheField.FieldTypeKind;
            _AttachedType = TheField.AttachedType;
            _StringLength = TheField.StringLength;
            _Access = TheField.Access;
            _Address.CopyFrom(TheField.Address);
        }

        public Field AttachedToField => _Field;
    }

    /// <summary>The sub-symbol of one element of an array.</summary>
    public partial class ArraySubSymbol : SubSymbol
    {
        private readonly int[] _Indexes;

        public ArraySubSymbol(SymbolBase TheParent, ArrayDataType TheArray, int[] TheIndexes)
            : base(TheParent, "[" + string.Join(",", TheIndexes) + "]")
        {
            _Indexes = TheIndexes;
            _DataTypeKind = TheArray.DimensionTypeKind;
            _AttachedType = TheArray.DimensionAttachedType;
            _StringLength = TheArray.StringLength;
            _Access = TheParent.Access;
        }

        public int[] Indexes => _Indexes;
    }

    public delegate void SubSymbolEventHandler(SubSymbol Element);

    /// <summary>The sub-symbols of a symbol, in the order of the fields or of the elements.</summary>
    public partial class SubSymbolList : IEnumerable<SubSymbol>
    {
        private readonly List<SubSymbol> _Items = new List<SubSymbol>();

        public event SubSymbolEventHandler OnSubSymbolAdded;
        public event SubSymbolEventHandler OnSubSymbolMoved;
        public event SubSymbolEventHandler OnSubSymbolRemoving;

        public int Count => _Items.Count;

        public SubSymbol this[int Index] => _Items[Index];

        internal void Add(SubSymbol Item)
        {
            _Items.Add(Item);
            OnSubSymbolAdded?.Invoke(Item);
        }

        internal void Move(SubSymbol Item, int NewIndex)
        {
            if (!_Items.Remove(Item)) return;
            _Items.Insert(Math.Max(0, Math.Min(NewIndex, _Items.Count)), Item);
            OnSubSymbolMoved?.Invoke(Item);
        }

        internal void Remove(SubSymbol Item)
        {
            if (!_Items.Contains(Item)) return;
            OnSubSymbolRemoving?.Invoke(Item);
            _Items.Remove(Item);
        }

        public IEnumerator<SubSymbol> GetEnumerator() => _Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _Items.GetEnumerator();
        public SubSymbol GetByName(string Name) => _Items.FirstOrDefault(x => x.Name == Name);
    }

    /// <summary>The symbols and groups of a link or of a group.</summary>
    public partial class SymbolList : ItemList<SymbolsListItem, SymbolList>
    {
        private readonly IInternalSymbolsLink _Link;
        private readonly SymbolsGroup _Owner;

        public SymbolList(IInternalSymbolsLink TheLink, SymbolsGroup TheOwner)
        {
            _Link = TheLink;
            _Owner = TheOwner;
        }

        public SymbolsGroup Owner => _Owner;

        /// <summary>Every symbol of the list and of its groups, depth first.</summary>
        public IEnumerable<Symbol> AllSymbols()
        {
            foreach (SymbolsListItem Item in _Items.ToList())
            {
                Symbol S = Item as Symbol;
                if (S != null) yield return S;
                SymbolsGroup G = Item as SymbolsGroup;
                if (G != null)
                    foreach (Symbol Sub in G.Symbols.AllSymbols()) yield return Sub;
            }
        }

        /// <summary>The item of that name in this list (not in its groups); null when none.</summary>
        public SymbolsListItem GetByName(string Name) => _Items.FirstOrDefault(x => x.Name == Name);

        /// <summary>The group of that ID, searched through every level; null when none.</summary>
        public SymbolsGroup GetSymbolsGroupByID(string ID)
        {
            foreach (SymbolsGroup G in _Items.OfType<SymbolsGroup>())
            {
                if (G.ID == ID) return G;
                SymbolsGroup Found = G.Symbols.GetSymbolsGroupByID(ID);
                if (Found != null) return Found;
            }
            return null;
        }

        public SymbolsGroup FindGroupByName(string Name) => _Items.OfType<SymbolsGroup>().FirstOrDefault(x => x.Name == Name);
    }
}
