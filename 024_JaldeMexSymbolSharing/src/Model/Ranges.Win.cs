using System;
using System.Collections.Generic;

namespace JaldeMex.SymbolSharing
{
    public partial class RangeDefinition
    {
        /// <summary>The kind of the values of the ranges: the kind of the symbol, field or type that owns them.</summary>
        public DataTypeKind RangeValueDataType
        {
            get
            {
                SymbolsListItem Symbol = _Owner as SymbolsListItem;
                if (Symbol != null) return Symbol.DataTypeKind;
                Field TheField = _Owner as Field;
                if (TheField != null) return TheField.DataTypeKind;
                ArrayDataType Array = _Owner as ArrayDataType;
                if (Array != null) return Array.DimensionTypeKind;
                NamedBasicDataType Named = _Owner as NamedBasicDataType;
                if (Named != null) return Named.OverridenType;
                return DataTypeKind.UnspecifiedDataTypeKind;
            }
        }
    }

    /// <summary>One allowed value of a range definition, with its comment.</summary>
    public partial class SimpleValue : AllowedValues
    {
        private object _Value;

        public SimpleValue(RangeDefinition TheOwner, object TheValue, MultiLanguageString TheDescription)
            : base(TheOwner, RangeSetType.Allowed)
        {
            _Value = TheValue;
            Description = new MultiLanguageString();
            if (TheDescription != null) Description.CloneFrom(TheDescription);
        }

        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public MultiLanguageString Description { get; }

        /// <summary>The value converts to the kind of the ranges' owner.</summary>
        public bool IsValid
        {
            get
            {
                if (_Value == null) return false;
                try
                {
                    Utility.Utilities.MakeValueForType(Convert.ToString(_Value, System.Globalization.CultureInfo.InvariantCulture), _Owner.RangeValueDataType);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool Contains(object Value)
        {
            return Value != null && _Value != null && Utility.Utilities.TypedValuesAreEqual(Value, _Value, _Owner.RangeValueDataType);
        }

        public override string ToString() => Convert.ToString(_Value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
