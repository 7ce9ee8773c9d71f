using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    /// <summary>One field of a structure or a function block.</summary>
    public partial class Field : ItemBase
    {
        private readonly FieldList _Owner;
        private uint _FieldOrder;
        private DataTypeKind _FieldTypeKind;
        private DataTypeBase _AttachedType;
        private int _StringLength;
        private string _UserVisibleTypeName;
        private AccessMode _Access = AccessMode.Default;
        private readonly SymbolAddress _Address = new SymbolAddress();
        private readonly RangeDefinition _Limits;

        /// <summary>A field added at the end of the list.</summary>
        public Field(FieldList TheOwner, string TheID, string TheName)
            : this(TheOwner, TheOwner != null ? (uint)TheOwner.Count : 0, TheID, TheName)
        {
        }

        /// <summary>A field added at the given order in the list.</summary>
        public Field(FieldList TheOwner, uint TheOrder, string TheID, string TheName)
            : base(TheOwner?.Owner?.AttachedToLink, TheID ?? (TheOwner?.Owner != null ? GetUnusedID(TheOwner.Owner.AttachedToLink, TheOwner.Owner.ID + "_F") : null), TheName)
        {
            _Owner = TheOwner;
            _FieldOrder = TheOrder;
            _Limits = new RangeDefinition(this);
            _Address.OnAddressChanged += a => RaiseField(OnAddressChanged);
            _Owner?.AddField(this);
        }

        public event FieldEventHandler OnDataTypeChanged;
        public event FieldEventHandler OnDataTypeKindChanged;
        public event FieldEventHandler OnAccessModeChanged;
        public event FieldEventHandler OnAddressChanged;
        public event FieldEventHandler OnBitsDefinitionChanged;
        public event FieldEventHandler OnStringLengthChanged;

        private void RaiseField(FieldEventHandler Handler)
        {
            SetModified();
            Handler?.Invoke(this);
            _Owner?.FieldChanged(this);
        }

        private string _BitsDefinition;

        /// <summary>The names of the bits of the field, as the engineering tool gives them.</summary>
        public string BitsDefinition
        {
            get { return _BitsDefinition; }
            set { if (_BitsDefinition != value) { _BitsDefinition = value; RaiseField(OnBitsDefinitionChanged); } }
        }

        /// <summary>The owner type's name and the field's, joined by a dot.</summary>
        public override string FullName => OwnerType == null ? Name : OwnerType.Name + "." + Name;

        public FieldList Owner => _Owner;

        /// <summary>The data type that holds the field.</summary>
        public DataTypeBase OwnerType => _Owner?.Owner;

        public uint FieldOrder
        {
            get { return _FieldOrder; }
            set
            {
                if (_FieldOrder == value) return;
                _FieldOrder = value;
                SetModified();
                _Owner?.Reorder();
            }
        }

        public uint Order
        {
            get { return FieldOrder; }
            set { FieldOrder = value; }
        }

        /// <summary>The basic kind of the field; the attached type's kind when it has one.</summary>
        public DataTypeKind FieldTypeKind
        {
            get { return _AttachedType != null ? DataTypeBase.ConvertAsDataTypeKind(_AttachedType.Kind) : _FieldTypeKind; }
            set
            {
                if (_AttachedType == null && _FieldTypeKind == value) return;
                _AttachedType = null;
                _FieldTypeKind = value;
                RaiseField(OnDataTypeKindChanged);
            }
        }

        public DataTypeKind DataTypeKind
        {
            get { return FieldTypeKind; }
            set { FieldTypeKind = value; }
        }

        public DataTypeBase AttachedType
        {
            get { return _AttachedType; }
            set
            {
                if (_AttachedType == value) return;
                _AttachedType = value;
                RaiseField(OnDataTypeChanged);
            }
        }

        public int StringLength
        {
            get { return _StringLength; }
            set { if (_StringLength != value) { _StringLength = value; RaiseField(OnStringLengthChanged); } }
        }

        public string UserVisibleTypeName
        {
            get { return _UserVisibleTypeName ?? (_AttachedType != null ? _AttachedType.Name : _FieldTypeKind.ToString()); }
            set { if (_UserVisibleTypeName != value) { _UserVisibleTypeName = value; SetModified(); } }
        }

        public AccessMode Access
        {
            get { return _Access; }
            set
            {
                if (_Access == value) return;
                _Access = value;
                RaiseField(OnAccessModeChanged);
            }
        }

        public SymbolAddress Address => _Address;

        public RangeDefinition Limits => _Limits;

        public RangeDefinition RangeDefinition => _Limits;

        /// <summary>An ID starting with Prefix that no field of the link holds yet.</summary>
        public static string GetUnusedID(IInternalSymbolsLink TheLink, string Prefix)
        {
            HashSet<string> Used = new HashSet<string>();
            if (TheLink != null)
                foreach (DataTypeBase T in TheLink.DataTypes.AllDataTypes())
                {
                    StructureDataType S = T as StructureDataType;
                    if (S != null) foreach (Field F in S.AllFields) Used.Add(F.ID);
                }
            int i = 0;
            while (Used.Contains(Prefix + i)) i++;
            return Prefix + i;
        }

        protected override void DetachFromOwner()
        {
            _Owner?.RemoveField(this);
        }
    }

    /// <summary>The fields of a data type, kept sorted by FieldOrder.</summary>
    public partial class FieldList : IEnumerable
    {
        private readonly DataTypeBase _Owner;
        private readonly FieldListDirection _Direction;
        private readonly List<Field> _Fields = new List<Field>();

        public FieldList(DataTypeBase TheOwner, FieldListDirection TheDirection)
        {
            _Owner = TheOwner;
            _Direction = TheDirection;
        }

        public DataTypeBase Owner => _Owner;

        public event FieldEventHandler OnElementAdded;
        public event FieldEventHandler OnElementRemoving;
        public event FieldEventHandler OnElementChanged;

        internal void FieldChanged(Field TheField)
        {
            OnElementChanged?.Invoke(TheField);
        }

        public FieldListDirection Direction => _Direction;

        public int Count => _Fields.Count;

        public Field this[int Index] => _Fields[Index];

        public IEnumerator GetEnumerator() => _Fields.ToList().GetEnumerator();

        /// <summary>The fields as they are now, safe to walk while the list changes.</summary>
        public Field[] ToArraySnapshoot() => _Fields.ToArray();

        public Field FindFieldByName(string Name) => _Fields.FirstOrDefault(f => f.Name == Name);

        public Field FindFieldByID(string ID) => _Fields.FirstOrDefault(f => f.ID == ID);

        internal void AddField(Field TheField)
        {
            _Fields.Add(TheField);
            Reorder();
            _Owner?.SetModified();
            OnElementAdded?.Invoke(TheField);
        }

        internal void RemoveField(Field TheField)
        {
            if (!_Fields.Contains(TheField)) return;
            OnElementRemoving?.Invoke(TheField);
            _Fields.Remove(TheField);
            _Owner?.SetModified();
        }

        internal void Reorder()
        {
            List<Field> Sorted = _Fields.OrderBy(f => f.FieldOrder).ToList();
            _Fields.Clear();
            _Fields.AddRange(Sorted);
        }

        public void Remove(Field TheField)
        {
            if (TheField != null && _Fields.Contains(TheField)) TheField.Dispose();
        }

        public void Clear()
        {
            foreach (Field F in _Fields.ToList()) F.Dispose();
        }
    }

    /// <summary>The allowed values of a symbol, a field or a data type.</summary>
    public partial class RangeDefinition : IEnumerable
    {
        private readonly object _Owner;
        private readonly List<AllowedValues> _Ranges = new List<AllowedValues>();

        public RangeDefinition(object TheOwner)
        {
            _Owner = TheOwner;
        }

        public object Owner => _Owner;

        internal event InternalSubElementEventHandler OnChanged;

        public int Count => _Ranges.Count;

        public AllowedValues this[int Index] => _Ranges[Index];

        public IEnumerator GetEnumerator() => _Ranges.ToList().GetEnumerator();

        public void Add(AllowedValues TheRange)
        {
            if (TheRange != null && !_Ranges.Contains(TheRange)) { _Ranges.Add(TheRange); OnChanged?.Invoke(); }
        }

        public void Remove(AllowedValues TheRange)
        {
            if (_Ranges.Remove(TheRange)) OnChanged?.Invoke();
        }

        public void Clear()
        {
            if (_Ranges.Count == 0) return;
            _Ranges.Clear();
            OnChanged?.Invoke();
        }

        /// <summary>Sets the bounds of the first simple range, adding one when there is none.</summary>
        public void SetBothLowerAndUpperValues(object Lower, object Upper)
        {
            SimpleRange Range = _Ranges.OfType<SimpleRange>().FirstOrDefault();
            if (Range == null)
            {
                Range = new SimpleRange(this, RangeSetType.Allowed, 1, null, Lower, null, Upper, null);
                Add(Range);
            }
            else
            {
                Range.SetBothLowerAndUpperValues(Lower, Upper);
                OnChanged?.Invoke();
            }
        }

        public override string ToString() => string.Join(";", _Ranges.Select(r => r.ToString()));
    }

    /// <summary>A set of allowed values.</summary>
    public abstract partial class AllowedValues
    {
        protected readonly RangeDefinition _Owner;

        protected AllowedValues(RangeDefinition TheOwner, RangeSetType TheSetType)
        {
            _Owner = TheOwner;
            SetType = TheSetType;
        }

        public RangeDefinition Owner => _Owner;

        public RangeSetType SetType { get; set; }

        public abstract bool Contains(object Value);
    }

    /// <summary>The values from a lower to an upper bound, each with a comment.</summary>
    public partial class SimpleRange : AllowedValues
    {
        private object _LowerValue;
        private object _UpperValue;

        public SimpleRange(RangeDefinition TheOwner, RangeSetType TheSetType, int TheStep, object TheDefault,
            object TheLower, MultiLanguageString TheLowerComment, object TheUpper, MultiLanguageString TheUpperComment)
            : base(TheOwner, TheSetType)
        {
            Step = TheStep;
            DefaultValue = TheDefault;
            _LowerValue = TheLower;
            _UpperValue = TheUpper;
            LowerComment = new MultiLanguageString();
            UpperComment = new MultiLanguageString();
            if (TheLowerComment != null) LowerComment.CloneFrom(TheLowerComment);
            if (TheUpperComment != null) UpperComment.CloneFrom(TheUpperComment);
        }

        /// <summary>The same, with the range class named first.</summary>
        public SimpleRange(Type RangeClass, RangeDefinition TheOwner, RangeSetType TheSetType, int TheStep, object TheDefault,
            object TheLower, MultiLanguageString TheLowerComment, object TheUpper, MultiLanguageString TheUpperComment)
            : this(TheOwner, TheSetType, TheStep, TheDefault, TheLower, TheLowerComment, TheUpper, TheUpperComment)
        {
        }

        public int Step { get; set; }
        public object DefaultValue { get; set; }
        public object LowerValue => _LowerValue;
        public object UpperValue => _UpperValue;
        public MultiLanguageString LowerComment { get; }
        public MultiLanguageString UpperComment { get; }

        public void SetBothLowerAndUpperValues(object Lower, object Upper)
        {
            _LowerValue = Lower;
            _UpperValue = Upper;
        }

        public override bool Contains(object Value)
        {
            try
            {
                double v = Convert.ToDouble(Value);
                return v >= Convert.ToDouble(_LowerValue) && v <= Convert.ToDouble(_UpperValue);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string ToString() => _LowerValue + ".." + _UpperValue;
    }
}
