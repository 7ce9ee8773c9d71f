/*
 * Numeric script property that checks writes against an inclusive range. The constructor parses
 * the definition's type name into a PrimitiveType, then takes Min and Max from the first Range
 * validator whose parameters are constants, falling back to the full range of that type.
 * IsValidValue, which the base setter consults, converts the candidate to the target type and
 * rejects anything that fails conversion or lies outside Min..Max.
 */
using System;
using System.Linq;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class BlockNumericPropertyItem : BlockPropertyItem
    {
        public PrimitiveType Type { get; }
        public IComparable Min { get; }
        public IComparable Max { get; }

        public BlockNumericPropertyItem(PropertyDefinition propertyDefinition, IProperty property, ScriptPropertyMetadata metadata) 
            : base(propertyDefinition, property, metadata)
        {
            // Enum.Parse throws if PropertyType names no PrimitiveType member; Type must be set
            // before GetRange, because conversion and the defaults both depend on it.
            Type = (PrimitiveType)Enum.Parse(typeof(PrimitiveType), PropertyDefinition.PropertyType);

            var (min, max) = GetRange();
            Min = min;
            Max = max;
        }

        protected override bool IsValidValue(object value)
        {
            // The candidate is compared only after conversion to Type; a null conversion result
            // counts as invalid.
            var newValue = ToTargetType(value);
            if (newValue == null)
            {
                return false;
            }

            if (newValue.CompareTo(Min) < 0)
            {
                return false;
            }

            // Both ends are inclusive; with Min 0 and Max 100, 100 passes and 150 fails here.
            return newValue.CompareTo(Max) <= 0;
        }

        private (IComparable min, IComparable max) GetRange()
        {
            // Only the first validation whose Type parses to Validator.Range is used; any later
            // Range entries are ignored.
            var rangeValidation = PropertyDefinition.ValidationInfo.FirstOrDefault(v =>
                v.Type.TryParseToEnum<Validator>(out var validator) && validator == Validator.Range);

            object minValue = null;
            object maxValue = null;

            if (rangeValidation != null)
            {
                // A parameter counts only when it is a constant; any other ValueInfoType leaves
                // that bound to the type default.
                if (rangeValidation.Parameters.TryGetValue("Min", out var min) && min?.Type == ValueInfoType.Constant)
                {
                    minValue = min.Value;
                }

                if (rangeValidation.Parameters.TryGetValue("Max", out var max) && max?.Type == ValueInfoType.Constant)
                {
                    maxValue = max.Value;
                }
            }

            // A bound that is missing, not constant, or fails conversion falls back to the type's
            // limit; for Int16 with only Max 500 the range is -32768..500. The defaults are
            // evaluated only for such bounds, so an unsupported Type throws only then.
            return (ToTargetType(minValue) ?? DefaultMin(), ToTargetType(maxValue) ?? DefaultMax());
        }

        /// <summary>
        /// For Real32 and Real64 the default is the most negative finite value, not negative
        /// infinity.
        /// </summary>
        private IComparable DefaultMin()
        {
            switch (Type)
            {
                case PrimitiveType.Int8:
                    return sbyte.MinValue;
                case PrimitiveType.UInt8:
                    return byte.MinValue;
                case PrimitiveType.Int16:
                    return short.MinValue;
                case PrimitiveType.Int32:
                    return int.MinValue;
                case PrimitiveType.Int64:
                    return long.MinValue;
                case PrimitiveType.UInt16:
                    return ushort.MinValue;
                case PrimitiveType.UInt32:
                    return uint.MinValue;
                case PrimitiveType.UInt64:
                    return ulong.MinValue;
                case PrimitiveType.Real32:
                    return float.MinValue;
                case PrimitiveType.Real64:
                    return double.MinValue;
                case PrimitiveType.Decimal:
                    return decimal.MinValue;
            }

            // Any non-numeric Type reaches this throw, making the constructor fail when a bound
            // falls back.
            throw new NotSupportedException("Type not supported.");
        }

        private IComparable DefaultMax()
        {
            switch (Type)
            {
                case PrimitiveType.Int8:
                    return sbyte.MaxValue;
                case PrimitiveType.UInt8:
                    return byte.MaxValue;
                case PrimitiveType.Int16:
                    return short.MaxValue;
                case PrimitiveType.Int32:
                    return int.MaxValue;
                case PrimitiveType.Int64:
                    return long.MaxValue;
                case PrimitiveType.UInt16:
                    return ushort.MaxValue;
                case PrimitiveType.UInt32:
                    return uint.MaxValue;
                case PrimitiveType.UInt64:
                    return ulong.MaxValue;
                case PrimitiveType.Real32:
                    return float.MaxValue;
                case PrimitiveType.Real64:
                    return double.MaxValue;
                case PrimitiveType.Decimal:
                    return decimal.MaxValue;
            }

            throw new NotSupportedException("Type not supported.");
        }

        /// <summary>
        /// Shared by bound parsing and validation so both sides of every comparison go through the
        /// same conversion.
        /// </summary>
        private IComparable ToTargetType(object value)
        {
            return PrimitiveValueConverter.TryConvert(Type, value);
        }
    }
}
