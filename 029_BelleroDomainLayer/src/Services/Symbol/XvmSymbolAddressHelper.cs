/*
 * Formats a driver address string for a variable bound to a symbol. The string holds the
 * variable's name (qualified by group when there is one), a marker for direct or indirect access,
 * the symbol's base and a byte offset, plus an indirect offset when needed. GetUnlocatedAddress
 * drives the work. CheckIsDirectAddress resolves the matching sub-symbol and its offsets, while
 * GetArrayAndStructureType and GettingMatchingTypeForSymbol supply the element structure layout
 * for an indirect field inside an array of structures. SetNestedUnlocatedVariablesFound decides
 * whether a warning about nested complex data is raised.
 */
using System;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using static Bellero.Utilities.VariableDataTypeMapper;
using JaldeMex.SymbolSharing;

namespace Bellero.DomainLayer.Services.Symbol
{
    internal class XvmSymbolAddressHelper
    {
        private bool _nestedUnlocatedVariablesFound;

        /// <summary>
        /// Used only to look up a structure type by the element type name of an array UDT.
        /// </summary>
        private IVariableTypeService mudtService;

        public XvmSymbolAddressHelper(IVariableTypeService variableTypeService)
        {
            mudtService = variableTypeService;
        }

        /// <summary>
        /// Depth-first search: array-typed children are matched on element type name or full name
        /// and never searched inside, and any other child is searched recursively. Returns null
        /// when nothing matches.
        /// </summary>
        private SymbolBase GetSubSymbol(SymbolBase subSymbol, string typeName)
        {
            if (subSymbol?.SubSymbols != null)
            {
                foreach (SubSymbol symbol in subSymbol.SubSymbols)
                {
                    if (symbol.AttachedType != null && symbol.AttachedType is ArrayDataType)
                    {
                        if (((ArrayDataType)symbol.AttachedType).AttachedType?.Name == typeName || ((ArrayDataType)symbol.AttachedType).FullName==typeName)
                        {
                            return symbol;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    SymbolBase foundSymbol = GetSubSymbol(symbol, typeName);

                    if (foundSymbol != null)
                    {
                        return foundSymbol;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Starts from the root symbol's offsets, which are 0 when it has no unlocated address.
        /// Given a name and sub-symbols, it switches to the sub-symbol resolved by name. If that
        /// resolution stayed on the root and typeName differs from the root's type name, it looks
        /// for an array child of that element type instead. The result is true when the chosen
        /// symbol has no indirect access.
        /// </summary>
        private bool CheckIsDirectAddress(JaldeMex.SymbolSharing.Symbol symbol, string defaultName, string typeName, out uint offset, out uint indirect)
        {
            offset = symbol.Address.UnlocatedAddress?.Offset ?? 0;
            indirect = symbol.Address.UnlocatedAddress?.IndirectOffset ?? 0;

            if (!string.IsNullOrEmpty(defaultName))
            {
                if (symbol.SubSymbols != null)
                {
                    var subSymbolInfo = SymbolAddressHelper.GetSubSymbolBase(symbol, defaultName);

                    if (subSymbolInfo.AttachedType != null && !string.IsNullOrWhiteSpace(typeName) && !subSymbolInfo.AttachedType.Name.Equals(typeName) && subSymbolInfo == symbol)
                    {
                        var tempsubSymbolInfo = GetSubSymbol(subSymbolInfo, typeName);
                        if (tempsubSymbolInfo != null)
                        {
                            subSymbolInfo = tempsubSymbolInfo;
                        }
                    }

                    if (subSymbolInfo != null)
                    {
                        offset = subSymbolInfo.Address.UnlocatedAddress?.Offset ?? 0;
                        indirect = subSymbolInfo.Address.UnlocatedAddress?.IndirectOffset ?? 0;
                        return subSymbolInfo.Address.Indirect == IndirectAccessMode.NoIndirectAccess;
                    }
                }
            }

            return symbol.Address.Indirect == IndirectAccessMode.NoIndirectAccess;
        }

        private DataTypeListItem GettingMatchingTypeForSymbol(JaldeMex.SymbolSharing.Symbol symbol, string structureName)
        {
            if (symbol.AttachedToLink?.DataTypes != null)
            {
                foreach (DataTypeListItem item in symbol.AttachedToLink.DataTypes)
                {
                    if (item.Name == structureName)
                        return item;
                }
            }

            return null;
        }

        public string GetUnlocatedAddress(JaldeMex.SymbolSharing.Symbol symbol, IVariable variable, int index, out bool HasComplexVariableFeedbackWarning)
        {
            // Indexing applies only to array symbols with a non-negative index.
            bool isSetIndexToVariables = index >= 0 && symbol.DataTypeKind == DataTypeKind.Array;
            uint offset;
            bool updateIndex = isSetIndexToVariables;
            string delimit = "$";
            string stringDelimit = string.Empty;
            uint indirect;

            IVariableType elementType = (variable.Parent as IVariable)?.UdtType;

            // Indirect access switches the marker to "@" and appends "." plus the indirect offset.
            // For a field of a structure element inside an array, that suffix is recomputed below.
            if (!CheckIsDirectAddress(symbol, variable.Name, elementType?.Name, out offset, out indirect))
            {
                delimit = "@";
                stringDelimit = ".";
                stringDelimit += indirect;

                IVariableType structureType;

                IVariableType arrayType = GetArrayAndStructureType(variable, out structureType);

                if (structureType != null && arrayType != null)
                {
                    StructureDataType matchingType = GettingMatchingTypeForSymbol(symbol, structureType.Name) as StructureDataType;

                    if (matchingType != null)
                    {
                        int from = arrayType.ArrayDimensions.FirstOrDefault().From;
                        // Offset from the array's lower bound: with From 1 and index 3 this is 2.
                        int arrayIndex = index - from;

                        foreach (Field field in matchingType.Fields)
                        {
                            if ((variable.Name).Split(SymbolAddressHelper.dotSeparator).Last().Equals(field.Name))
                            {
                                uint dataSize;
                                uint tempIndex;

                                // A negative arrayIndex fails to parse as uint, which leaves the
                                // earlier suffix in place. Example: element size 8, arrayIndex 2
                                // and field offset 2 give ".18".
                                if (uint.TryParse(matchingType.ExternDataSize.ToString(CultureInfo.InvariantCulture), out dataSize) && uint.TryParse(arrayIndex.ToString(CultureInfo.InvariantCulture), out tempIndex))
                                {
                                    var indirectOffset = dataSize * tempIndex + field.Address.UnlocatedAddress.Offset;
                                    stringDelimit = ".";
                                    stringDelimit += indirectOffset;
                                }
                            }
                        }
                    }
                }
            }

            int size;
            // An indexed array of a UDT is sized by its element type; otherwise the variable's own
            // data type is used.
            string datatype = (isSetIndexToVariables && variable.UdtType != null) ? variable.UdtType.ElementTypeName : variable.DataType;

            if (!BitLengthMapper.ContainsKey(datatype))
            {
                // Unknown types get 4, and 4 / 8 is 0 in the integer division below, so the index
                // adds nothing to the offset.
                size = 4;
            }
            else
            {
                // Size in bits: the mapped bit length times the variable's Size, with a Size of 0
                // or less counted as 1.
                size = (variable.Size > 0 ? variable.Size : 1) * BitLengthMapper[datatype];
            }

            // Byte address: offset 100, index 3 and a 16-bit size give 100 + 3 * 2 = 106.
            ulong address = offset + (ulong)(updateIndex ? index * (size / 8) : 0);

            // The group owner's name, when present, qualifies the variable name, e.g. "G.V".
            string drivername =
                symbol.GroupOwner == null ? variable.Name : $"{symbol.GroupOwner.Name}.{variable.Name}";

            string symbolAddress = string.Empty;

            // Without an unlocated address the result is an empty string, but the warning flag is
            // still computed.
            if (symbol.Address.UnlocatedAddress != null)
            {
                symbolAddress = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}.{3}{4}", drivername, delimit, symbol.Address.UnlocatedAddress.Base, address,
                   stringDelimit);
            }
            HasComplexVariableFeedbackWarning= SetNestedUnlocatedVariablesFound(updateIndex, symbol, variable);
            return symbolAddress;
        }
        /// <summary>
        /// While _nestedUnlocatedVariablesFound is false, returns true only for an indexed
        /// structure, persistent structure or array symbol. The variable must also have a
        /// multi-dimensional ArrayDimension (one containing a comma), or the symbol must have an
        /// array or structure sub-symbol. The object's field is left unchanged.
        /// </summary>
        private bool SetNestedUnlocatedVariablesFound(bool childElement, JaldeMex.SymbolSharing.Symbol symbol, IVariable variable)
        {
            bool HasComplexVariableFeedbackWarning = false;
            if (!_nestedUnlocatedVariablesFound && childElement )
            {
                if (symbol.DataTypeKind == DataTypeKind.Structure ||
                    symbol.DataTypeKind == DataTypeKind.PersistentStructure ||
                    symbol.DataTypeKind == DataTypeKind.Array)
                {
                    if (!string.IsNullOrWhiteSpace(variable.ArrayDimension) && variable.ArrayDimension.Contains(','))
                    {
                        HasComplexVariableFeedbackWarning = true;
                    }
                    else if (symbol.SubSymbols != null)
                    {
                        foreach (SubSymbol subSymbol in symbol.SubSymbols)
                        {
                            if (subSymbol.DataTypeKind == DataTypeKind.Array ||
                                subSymbol.DataTypeKind == DataTypeKind.Structure ||
                                subSymbol.DataTypeKind == DataTypeKind.PersistentStructure)
                            {
                                HasComplexVariableFeedbackWarning= true;
                                break;

                            }
                        }
                    }
                }
            }
            return HasComplexVariableFeedbackWarning;
        }
        /// <summary>
        /// Returns the array type and its element structure only when the variable's parent is a
        /// UDT structure whose own parent is a UDT array; otherwise both are null.
        /// </summary>
        private IVariableType GetArrayAndStructureType(IVariable variable, out IVariableType structureType)
        {
            IVariableType arrayType = null;
            structureType = null;

            var parent = variable.Parent as IVariable;

            if (parent != null && parent.UdtType != null && parent.IsUdtStructure)
            {
                parent = parent.Parent as IVariable;

                if (parent != null && parent.IsUdtArray)
                {
                    arrayType = parent.UdtType;
                    structureType = mudtService.GetVariableTypeByName(arrayType.ElementTypeName);
                }
            }

            return arrayType;
        }
    }
}
