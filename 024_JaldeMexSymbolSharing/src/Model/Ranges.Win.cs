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

namespace JaldeMex.SymbolSharing
{
    /// <summary>
    /// The bits a bit-string or union item takes in its container: the first bit and the count,
    /// written "StartBit:Length" in the item's BitsDefinition text.
    /// </summary>
    public partial class BitsManagement
    {
        public BitsManagement(int TheStartBit, int TheLength)
        {
            StartBit = TheStartBit;
            Length = TheLength;
        }

        public int StartBit { get; set; }

        public int Length { get; set; }

        /// <summary>Reads "StartBit:Length"; a text without the two numbers gives no definition (null).</summary>
        public static implicit operator BitsManagement(string Definition)
        {
            if (string.IsNullOrEmpty(Definition)) return null;
            string[] Parts = Definition.Split(':');
            int Start, Count;
            if (Parts.Length != 2
                || !int.TryParse(Parts[0].Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out Start)
                || !int.TryParse(Parts[1].Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out Count))
                return null;
            return new BitsManagement(Start, Count);
        }

        public static implicit operator string(BitsManagement Bits)
        {
            return Bits?.ToString();
        }

        public override string ToString()
        {
            return StartBit.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + Length.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
