using System;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Domain.Core.PropertySystem
{
    /// <summary>The kinds of value (<see cref="PrimitiveType"/>) of the variables' data types, and the kind that values of two kinds share.</summary>
    public static class PropertyTypeMapper
    {
        /// <summary>The kind of value of the elementary data type <paramref name="variableType"/>; <see cref="PrimitiveType.Unknown"/> for another type.</summary>
        public static PrimitiveType ConvertVariableTypeToPrimitiveType(string variableType)
        {
            if (!Enum.TryParse(variableType, false, out VariableTypes type))
            {
                return PrimitiveType.Unknown;
            }

            switch (type)
            {
                case VariableTypes.SINT: return PrimitiveType.Int8;
                case VariableTypes.USINT:
                case VariableTypes.BYTE: return PrimitiveType.UInt8;
                case VariableTypes.INT: return PrimitiveType.Int16;
                case VariableTypes.UINT:
                case VariableTypes.WORD: return PrimitiveType.UInt16;
                case VariableTypes.DINT: return PrimitiveType.Int32;
                case VariableTypes.UDINT:
                case VariableTypes.DWORD: return PrimitiveType.UInt32;
                case VariableTypes.LINT: return PrimitiveType.Int64;
                case VariableTypes.ULINT:
                case VariableTypes.LWORD: return PrimitiveType.UInt64;
                case VariableTypes.REAL: return PrimitiveType.Real32;
                case VariableTypes.LREAL: return PrimitiveType.Real64;
                case VariableTypes.STRING:
                case VariableTypes.WSTRING: return PrimitiveType.String;
                default: return PrimitiveType.Unknown;
            }
        }

        /// <summary>
        /// The kind that holds the values of both kinds: the kind itself when they are one, a number kind wide enough for
        /// both when both are numbers (a real when either is), else <see cref="PrimitiveType.Unknown"/>.
        /// </summary>
        public static PrimitiveType CompareAndGetCommonType(PrimitiveType first, PrimitiveType second)
        {
            if (first == second)
            {
                return first;
            }

            if (!first.IsNumeric() || !second.IsNumeric())
            {
                return PrimitiveType.Unknown;
            }

            if (first == PrimitiveType.Decimal || second == PrimitiveType.Decimal)
            {
                return PrimitiveType.Decimal;
            }

            if (first >= PrimitiveType.Real32 || second >= PrimitiveType.Real32)
            {
                return PrimitiveType.Real64;
            }

            var signed = IsSigned(first) || IsSigned(second);
            var bytes = Math.Max(Size(first) * (IsSigned(first) || !signed ? 1 : 2), Size(second) * (IsSigned(second) || !signed ? 1 : 2));
            switch (bytes)
            {
                case 1: return signed ? PrimitiveType.Int8 : PrimitiveType.UInt8;
                case 2: return signed ? PrimitiveType.Int16 : PrimitiveType.UInt16;
                case 4: return signed ? PrimitiveType.Int32 : PrimitiveType.UInt32;
                case 8: return signed ? PrimitiveType.Int64 : PrimitiveType.UInt64;
                default: return PrimitiveType.Real64;
            }
        }

        private static bool IsSigned(PrimitiveType type) => type == PrimitiveType.Int8 || type == PrimitiveType.Int16 || type == PrimitiveType.Int32 || type == PrimitiveType.Int64;

        private static int Size(PrimitiveType type) => 1 << (((int)type - (int)PrimitiveType.Int8) / 2);
    }
}
