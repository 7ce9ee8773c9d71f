/*
 * Extends the symbol-sharing model with the members the Windows symbol screens use. Convenience
 * constructors fill in a new ID from the link, a default name and an origin. Several events are
 * adapters that forward their handlers to an existing event, mostly OnDisposing, which Dispose
 * raises before the item leaves its list. ArrayDimension is made a full IItemCommonProperties item
 * whose modified state and link come from its owning array. Lookups such as
 * SymbolsLink.GetItemByID and SubSymbol.Order are found by linear scans.
 */
using System;
using System.Collections.Generic;

namespace JaldeMex.SymbolSharing
{
    public delegate void ArrayDimentionEventHandler(ArrayDimension TheDimension);
    public delegate void DataTypesGroupEventHandler(DataTypesGroup TheGroup);
    /// <summary>
    /// MoveField passes the two orders exactly as it was called with them, so NewOrder is the
    /// field's index in the list after the move.
    /// </summary>
    public delegate void FieldListMoveEventHandler(FieldList TheList, uint PreviousOrder, uint NewOrder);
}

namespace JaldeMex.SymbolSharing
{
    /// <summary>What the symbols tree reads and follows of the items.</summary>
    public partial interface IItemCommonProperties
    {
        /// <summary>
        /// ItemBase answers with Modified; ArrayDimension answers with its owning array's Modified.
        /// </summary>
        bool ModifiedFlag { get; }
    }

    public abstract partial class ItemBase
    {
        /// <summary>Same as Modified: changed since read or published.</summary>
        public bool ModifiedFlag => Modified;

        /// <summary>What the application ties to the item (the tree node that shows it).</summary>
        public object ReferenceTag { get; set; }

        /// <summary>Raised each time the item changes.</summary>
        public event ItemChangedEventHandler OnItemModified;

        /// <summary>Removes the item from its link.</summary>
        public void Remove()
        {
            // The read-only check runs first, so on a read-only link nothing is disposed and no
            // removal event is raised.
            CheckWritable();
            Dispose();
        }
    }

    public abstract partial class SymbolsListItem
    {
        /// <summary>Raised when the item is about to leave its list.</summary>
        public event ItemChangedEventHandler OnSymbolRemoving
        {
            // Handlers go straight onto OnDisposing. Dispose raises it before DetachFromOwner, so
            // while they run the item is still in its list.
            add { OnDisposing += value; }
            remove { OnDisposing -= value; }
        }
    }

    public partial class SymbolsGroup
    {
        /// <summary>
        /// The link is cast to IInternalSymbolsLink to get an ID with the "G" prefix. A link that
        /// doesn't implement it throws InvalidCastException, and a null link throws on the
        /// GetNewUniqueID call.
        /// </summary>
        public SymbolsGroup(ISymbolsLink TheLink, SymbolsGroup TheOwner)
            : this((IInternalSymbolsLink)TheLink, TheOwner, ((IInternalSymbolsLink)TheLink).GetNewUniqueID("G"), null)
        {
            // The default name is set after the chained constructor has run, because it needs the
            // ID that constructor stored.
            Name = "Group " + ID;
        }

        public event ItemChangedEventHandler OnGroupRemoving
        {
            add { OnDisposing += value; }
            remove { OnDisposing -= value; }
        }
    }

    public abstract partial class SymbolBase
    {
        /// <summary>Raised when the symbol starts or stops having sub-symbols: its type changed.</summary>
        public event ItemChangedEventHandler OnManageSubElementsChanged
        {
            // Handlers are added to OnSymbolDataTypeChanged itself, so they run whenever that
            // event is raised.
            add { OnSymbolDataTypeChanged += value; }
            remove { OnSymbolDataTypeChanged -= value; }
        }
    }

    public partial class Symbol
    {
        /// <summary>
        /// Without a kind, a new symbol is a Bit.
        /// </summary>
        public Symbol(ISymbolsLink TheLink, SymbolsGroup TheOwner)
            : this(TheLink, TheOwner, DataTypeKind.Bit)
        {
        }

        public Symbol(ISymbolsLink TheLink, SymbolsGroup TheOwner, DataTypeKind TheKind)
            : this((IInternalSymbolsLink)TheLink, TheOwner, ((IInternalSymbolsLink)TheLink).GetNewUniqueID("S"), TheKind, null)
        {
            // Name and origin are set through their properties after construction, so both go
            // through the usual change handling.
            Name = "Symbol " + ID;
            Origin = OriginType.UserEditor;
        }

        public Symbol(ISymbolsLink TheLink, SymbolsGroup TheOwner, DataTypeBase TheType)
            : this((IInternalSymbolsLink)TheLink, TheOwner, TheType, null)
        {
            Name = "Symbol " + ID;
            Origin = OriginType.UserEditor;
        }
    }

    public abstract partial class SubSymbol
    {
        /// <summary>The position of the sub-symbol among those of its parent.</summary>
        public uint Order
        {
            get
            {
                uint Index = 0;
                // The position is found by scanning the parent's sub-symbols and comparing
                // references. For example, the third sub-symbol returns 2.
                foreach (SubSymbol Item in ParentSymbol.SubSymbols)
                {
                    if (Item == this) return Index;
                    Index++;
                }
                // A sub-symbol not found among its parent's also returns 0, the same value as the
                // first position.
                return 0;
            }
        }
    }

    public partial class ArraySubSymbol
    {
        /// <summary>The first dimension of the array the element belongs to.</summary>
        public ArrayDimension AttachedToDimension
        {
            get
            {
                // The result is null when the parent's type is not an ArrayDataType or has no
                // dimensions.
                ArrayDataType Array = ParentSymbol.AttachedType as ArrayDataType;
                return Array != null && Array.Dimensions.Count > 0 ? Array.Dimensions[0] : null;
            }
        }
    }

    public partial class SymbolList
    {
        public IInternalSymbolsLink AttachedToLink => _Link;

        public object ReferenceTag { get; set; }
    }

    public partial class DataTypeList
    {
        public IInternalSymbolsLink AttachedToLink => _Link;

        public object ReferenceTag { get; set; }
    }

    public abstract partial class DataTypeListItem
    {
        /// <summary>Moves the item into another group (null: the top of the link).</summary>
        protected void MoveToGroup(DataTypesGroup NewGroup)
        {
            // Moving into the current group does nothing: no writable check, no detach, no
            // modified flag.
            if (NewGroup == _GroupOwner) return;
            CheckWritable();
            // The old owner is detached while _GroupOwner still points to it. Register is called
            // only after the new group is stored.
            DetachFromOwner();
            _GroupOwner = NewGroup;
            Register();
            SetModified();
        }
    }

    public partial class DataTypesGroup
    {
        private DataTypesGroupEventHandler _GroupRemoving;

        public DataTypesGroup(ISymbolsLink TheLink, DataTypesGroup TheOwner)
            : this((IInternalSymbolsLink)TheLink, TheOwner, ((IInternalSymbolsLink)TheLink).GetNewUniqueID("TG"), null)
        {
            Name = "Group " + ID;
        }

        /// <summary>Raised when the group is about to leave its list.</summary>
        public event DataTypesGroupEventHandler OnGroupRemoving
        {
            add
            {
                // RaiseGroupRemoving is hooked to OnDisposing only while at least one handler is
                // subscribed, and unhooked when the last one leaves. It turns the item-typed event
                // into a group-typed one.
                if (_GroupRemoving == null) OnDisposing += RaiseGroupRemoving;
                _GroupRemoving += value;
            }
            remove
            {
                _GroupRemoving -= value;
                if (_GroupRemoving == null) OnDisposing -= RaiseGroupRemoving;
            }
        }

        private void RaiseGroupRemoving(IItemCommonProperties TheItem)
        {
            _GroupRemoving?.Invoke(this);
        }
    }

    public partial class ArrayDataType
    {
        public ArrayDataType(ISymbolsLink TheLink, DataTypesGroup TheOwner, DataTypeKind ElementKind, DataTypeBase ElementType)
            : this(TheLink, TheOwner, ElementKind)
        {
            // A null element type keeps the element kind set by the chained constructor.
            if (ElementType != null) DimensionAttachedType = ElementType;
        }

        public ArrayDataType(ISymbolsLink TheLink, DataTypesGroup TheOwner, DataTypeKind ElementKind)
            : this((IInternalSymbolsLink)TheLink, TheOwner)
        {
            DimensionTypeKind = ElementKind;
        }
    }

    public partial class EnumerationDataType
    {
        public EnumerationDataType(ISymbolsLink TheLink, DataTypesGroup TheOwner, DataTypeKind ValueKind)
            : this((IInternalSymbolsLink)TheLink, TheOwner, ((IInternalSymbolsLink)TheLink).GetNewUniqueID("E"), null)
        {
            Name = "Enumeration " + ID;
        }
    }

    public abstract partial class DataTypeBase
    {
        /// <summary>A new data type of the kind in the group, with a generated ID and name.</summary>
        public static dynamic Creates(ComplexDataTypeKind Kind, ISymbolsLink TheLink, DataTypesGroup TheOwner)
        {
            // The switch matches only the four Undefined kinds. Any other value, including one
            // added later, falls to the default and creates a NamedBasicDataType.
            IInternalSymbolsLink Link = (IInternalSymbolsLink)TheLink;
            switch (Kind)
            {
                case ComplexDataTypeKind.Undefined_Structure:
                    // Each new type gets a prefixed ID from the link and a fixed name that does
                    // not contain the ID.
                    return new StructureDataType(Link, TheOwner, Link.GetNewUniqueID("ST"), "Structure");
                case ComplexDataTypeKind.Undefined_FunctionBlock:
                    return new FunctionBlockDataType(Link, TheOwner, Link.GetNewUniqueID("FB"), "FunctionBlock");
                case ComplexDataTypeKind.Undefined_Array:
                    return new ArrayDataType(Link, TheOwner, Link.GetNewUniqueID("AR"), "Array");
                case ComplexDataTypeKind.Undefined_Enumeration:
                    return new EnumerationDataType(Link, TheOwner, Link.GetNewUniqueID("E"), "Enumeration");
                default:
                    return new NamedBasicDataType(Link, TheOwner, Link.GetNewUniqueID("NT"), "NamedType");
            }
        }
    }

    public partial class FunctionBlockDataType
    {
        /// <summary>The static parameters of the block: its own fields.</summary>
        public FieldList Parameters => Fields;
    }

    public partial class Field
    {
        /// <summary>The list that holds the field.</summary>
        public FieldList OwnerList => _Owner;
    }

    public partial class FieldList
    {
        public FieldListDirection ListDirection => Direction;

        public event FieldListMoveEventHandler OnFieldMoved;

        /// <summary>Moves a field to another position.</summary>
        public void MoveField(uint PreviousOrder, uint NewOrder)
        {
            // An out-of-range order, or the same order twice, is ignored silently and raises no
            // event.
            if (PreviousOrder >= _Fields.Count || NewOrder >= _Fields.Count || PreviousOrder == NewOrder) return;
            Field Moved = _Fields[(int)PreviousOrder];
            // The removal happens before the insert, so NewOrder counts positions in the shortened
            // list. For example, with A,B,C,D, MoveField(0, 2) removes A to give B,C,D, then
            // inserts it at 2 to give B,C,A,D.
            _Fields.RemoveAt((int)PreviousOrder);
            _Fields.Insert((int)NewOrder, Moved);
            OnFieldMoved?.Invoke(this, PreviousOrder, NewOrder);
        }
    }

    /// <summary>A dimension is an item of its array: it has an ID, a name and a comment of its own.</summary>
    public partial class ArrayDimension : IItemCommonProperties
    {
        private readonly MultiLanguageString _Comment = new MultiLanguageString();
        private string _DimensionID;
        private OriginType _Origin = OriginType.UserEditor;
        private object _Signature;
        private DataExtension.IItemExtension _ItemExtension;

        /// <summary>The ID of the array followed by the position of the dimension.</summary>
        public string ID
        {
            get
            {
                // The ID is built on first read from the owner's ID, ".D" and the first 8 hex
                // digits of a new GUID, then kept. It stays the same when the dimension moves. If
                // it is first read while the owner is null, the prefix stays empty.
                if (_DimensionID == null) _DimensionID = (Owner != null ? Owner.ID : string.Empty) + ".D" + Guid.NewGuid().ToString("N").Substring(0, 8);
                return _DimensionID;
            }
        }

        /// <summary>The name is the range of the dimension ("0..9"); it follows the indexes.</summary>
        public string Name
        {
            get { return ToString(); }
            // Assignments are ignored, because the name is always derived from the dimension's
            // range.
            set { }
        }

        /// <summary>
        /// The full name is the array's full name followed by the range in brackets. For example,
        /// an array named T with range 0..9 gives "T[0..9]".
        /// </summary>
        public string FullName => (Owner != null ? Owner.FullName : string.Empty) + "[" + ToString() + "]";

        public MultiLanguageString Comment
        {
            get
            {
                // The comment's change event is followed lazily: the handler is added once, on the
                // first read of Comment. Changes made before that first read cannot be raised,
                // because nothing could reach the comment to change it.
                if (!_CommentFollowed) { _CommentFollowed = true; _Comment.OnChanged += () => OnCommentChanged?.Invoke(this); }
                return _Comment;
            }
        }

        private bool _CommentFollowed;

        public OriginType Origin
        {
            get { return _Origin; }
            // Origin raises its event only when the value changes. Signature and ItemExtension
            // raise theirs on every assignment, even of the same value.
            set { if (_Origin != value) { _Origin = value; OnOriginChanged?.Invoke(this); } }
        }

        public object Signature
        {
            get { return _Signature; }
            set { _Signature = value; OnSignatureChanged?.Invoke(this); }
        }

        public DataExtension.IItemExtension ItemExtension
        {
            get { return _ItemExtension; }
            set { _ItemExtension = value; OnItemExtensionChanged?.Invoke(this); }
        }

        public bool OwnerIsChanging => false;

        /// <summary>
        /// A dimension has no modified flag of its own. It reports its owning array's flag, and
        /// false when it has no owner.
        /// </summary>
        public bool Modified => Owner != null && Owner.Modified;

        public IInternalSymbolsLink AttachedToLink => Owner?.AttachedToLink;

        public event ItemChangedEventHandler OnNameChanged;
        public event ItemChangedEventHandler OnCommentChanged;
        public event ItemChangedEventHandler OnOriginChanged;
        public event ItemChangedEventHandler OnSignatureChanged;
        public event ItemChangedEventHandler OnItemExtensionChanged;

        /// <summary>A dimension of one element at index 0, put at the position in the array.</summary>
        public ArrayDimension(ArrayDataType TheOwner, int AtOrder) : this(TheOwner)
        {
            // A null owner skips the reordering, so the dimension is then in no array's list.
            TheOwner?.Dimensions.ChangeDimensionOrderTo(AtOrder, this);
        }


        internal void RaiseOrderChanged()
        {
            OnOrderChanged?.Invoke(this);
        }

        public bool ModifiedFlag => Owner != null && Owner.Modified;

        /// <summary>The last index of the dimension.</summary>
        public int EndIndex
        {
            get { return LastIndex; }
            // EndIndex is another name for LastIndex, so reads and writes go to the same value.
            set { LastIndex = value; }
        }

        /// <summary>The type of the elements, as the user reads it.</summary>
        public string UserVisibleTypeName
        {
            get
            {
                if (Owner == null) return string.Empty;
                // A named element type shows that type's name. Otherwise the basic kind's enum
                // name is shown.
                if (Owner.DimensionAttachedType != null) return Owner.DimensionAttachedType.Name;
                return Owner.DimensionTypeKind.ToString();
            }
        }

        public object ReferenceTag { get; set; }

        public event ItemChangedEventHandler OnItemModified;
        public event ArrayDimentionEventHandler OnOrderChanged;
        public event ArrayDimentionEventHandler OnStartIndexChanged;
        public event ArrayDimentionEventHandler OnSizeChanged;
    }
}

namespace JaldeMex.SymbolSharing
{
    public partial class DataTypeList
    {
        /// <summary>The data type of that ID, searched through every group.</summary>
        public DataTypeBase GetByID(string ID) => FindByID(ID);
    }

    public partial interface ISymbolsLink
    {
        /// <summary>The symbol, group, data type or field of that ID, or null.</summary>
        IItemCommonProperties GetItemByID(string ID);
    }

    public partial class SymbolsLink
    {
        public IItemCommonProperties GetItemByID(string ID)
        {
            // A null or empty ID returns null at once, with no search.
            if (string.IsNullOrEmpty(ID)) return null;
            // Symbols are searched before data types, and data types before the fields of
            // structures. The first item with the ID wins.
            foreach (SymbolsListItem Item in AllSymbolsListItems(_Symbols))
                if (Item.ID == ID) return Item;
            foreach (DataTypeListItem Item in AllDataTypeListItems(_DataTypes))
            {
                if (Item.ID == ID) return Item;
                StructureDataType Structure = Item as StructureDataType;
                if (Structure != null)
                    foreach (Field F in Structure.AllFields)
                        if (F.ID == ID) return F;
            }
            return null;
        }
    }
}

namespace JaldeMex.SymbolSharing
{
    public partial class SubSymbolList
    {
        /// <summary>The structure or array type the sub-symbols come from: their parent's type.</summary>
        public DataTypeBase AttachedType
        {
            // The type is read from the first item's parent, so an empty list gives null even when
            // the parent has a type.
            get { return _Items.Count > 0 ? _Items[0].ParentSymbol.AttachedType : null; }
        }
    }
}
