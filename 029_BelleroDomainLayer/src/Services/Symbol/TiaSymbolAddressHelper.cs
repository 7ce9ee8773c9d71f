/*
 * Builds unlocated address strings for a variable that sits inside a structured or array symbol.
 * GetAddressForLocatedChildSymbol first resolves the deepest matching sub-symbol through
 * SymbolAddressHelper. It then either returns that sub-symbol's unlocated name or, for a structure
 * reached through an indexed name, rebuilds the path segment by segment. The rebuild resolves each
 * named segment against the sub-symbol's children and their data types (arrays, structures,
 * function blocks), carrying the current data type and the previous segment name from one segment
 * to the next.
 */
using System;
using System.Linq;
using JaldeMex.SymbolSharing;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Symbol
{
    internal class TiaSymbolAddressHelper
    {
        private bool CheckSymbolDataTypeKind(ComplexDataTypeKind kind)
        {
            return kind == ComplexDataTypeKind.Array
                    || kind == ComplexDataTypeKind.Structure
                    || kind == ComplexDataTypeKind.PersistentStructure;
        }

        /// <summary>
        /// Returns an empty string when no sub-symbol with a data type is found, or when neither
        /// that sub-symbol nor the root symbol is an array, structure or persistent structure.
        /// </summary>
        public string GetAddressForLocatedChildSymbol(JaldeMex.SymbolSharing.Symbol symbol, IVariable variable)
        {
            SymbolBase subSymbol = SymbolAddressHelper.GetSubSymbolBase(symbol, variable.Name);

            // BuildAddressStringForArrayVariables relies on this '[' check, because it cuts the
            // name at the first '[' without testing for one.
            if (subSymbol?.AttachedType?.Kind == ComplexDataTypeKind.Structure &&
                variable.Name.Contains(SymbolAddressHelper.OpeningSquareBracket))
            {
                if (BuildAddressStringForArrayVariables(variable.Name, subSymbol, out string parentName,
                    out string childAddress))
                {
                    return childAddress;
                }

                // When the bracketed tail has no dot, e.g. "[3]", it is appended to the
                // sub-symbol's unlocated name as it stands.
                return subSymbol.Address.UnlocatedAddress.Name + parentName;
            }


            if (subSymbol != null && subSymbol.AttachedType != null &&
                 (CheckSymbolDataTypeKind(subSymbol.AttachedType.Kind) ||
                  CheckSymbolDataTypeKind(symbol.AttachedType.Kind)))
            {
                return subSymbol.Address.UnlocatedAddress.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Works on the part of the name from its first '['. For "Arr[2].Sub[1].X" the tail
        /// "[2].Sub[1].X" splits into "[2]", "Sub[1]" and "X". "[2]" is kept as text, while "Sub"
        /// and "X" are each replaced by their resolved address, with "[1]" kept after "Sub".
        /// Returns false, leaving the tail in variableArrayString, when the tail contains no dot.
        /// </summary>
        private bool BuildAddressStringForArrayVariables(string variableName, SymbolBase subSymbol,
            out string variableArrayString, out string address)
        {
            string previousKey = string.Empty;
            variableArrayString = variableName.Substring(variableName.IndexOf(SymbolAddressHelper.OpeningSquareBracket.ToString()));

            if (variableArrayString.Contains(SymbolAddressHelper.dotSeparator))
            {
                var arrayNames = variableArrayString.Split(SymbolAddressHelper.dotSeparator);
                variableArrayString = string.Empty;
                // Shared across all segments. It is filled from the first child's type and may be
                // swapped for a field's type when a structure field matches the previous segment.
                DataTypeBase attachedType = null;

                foreach (string subChild in arrayNames)
                {
                    if (!subChild.Contains(SymbolAddressHelper.OpeningSquareBracket))
                    {
                        // The trailing dot is dropped before a resolved address is appended, so
                        // that address is joined directly to what came before it.
                        variableArrayString = variableArrayString.TrimEnd(SymbolAddressHelper.dotSeparator);
                        variableArrayString += GetSubSymbolAddress(subSymbol, subChild, previousKey, ref attachedType) + SymbolAddressHelper.dotOperator;
                        // This plain segment becomes the parent name for the next segment's
                        // structure lookup.
                        previousKey = subChild;
                    }
                    else
                    {
                        // A segment such as "Sub[2]" is resolved by name and its index appended;
                        // the walk then goes on with any later segments.
                        if (!subChild.StartsWith(SymbolAddressHelper.OpeningSquareBracket.ToString()))
                        {
                            string childVariableArray =
                                subChild.Substring(0, subChild.LastIndexOf(SymbolAddressHelper.OpeningSquareBracket));

                            string subSymbolAddress = GetSubSymbolAddress(subSymbol, childVariableArray, previousKey, ref attachedType);

                            variableArrayString = variableArrayString.TrimEnd(SymbolAddressHelper.dotSeparator);
                            variableArrayString += subSymbolAddress +
                                subChild.Substring(subChild.IndexOf(SymbolAddressHelper.OpeningSquareBracket.ToString())) + SymbolAddressHelper.dotOperator;

                            previousKey = childVariableArray;
                            continue;
                        }

                        variableArrayString += subChild + SymbolAddressHelper.dotOperator;
                    }
                }

                // The rebuilt tail is prefixed with the sub-symbol's own unlocated name, and its
                // last dot is removed.
                address = subSymbol.Address.UnlocatedAddress.Name + variableArrayString.TrimEnd(SymbolAddressHelper.dotSeparator);
                return true;
            }

            address = string.Empty;
            return false;
        }

        /// <summary>
        /// Resolves typeName inside the current data type. An array matches on its element type
        /// name (returned) or its full name (empty result). A structure first descends into a field
        /// named parentName and retries there with no parent; otherwise it returns the unlocated
        /// address of a field named typeName. A function block searches its field lists. Only the
        /// structure case changes attachedType for the caller.
        /// </summary>
        private bool GetAddressFromComplexTypes(string typeName, ref DataTypeBase attachedType, string parentName,
            out string attachedTypeName)
        {
            if (attachedType is ArrayDataType arrayDataType)
            {
                if (string.Equals(arrayDataType.AttachedType?.Name, typeName, StringComparison.CurrentCulture))
                {
                    attachedTypeName = arrayDataType.AttachedType?.Name;
                    return true;
                }
                else if (string.Equals(arrayDataType.FullName, typeName, StringComparison.CurrentCulture))
                {
                    attachedTypeName = string.Empty;
                    return true;
                }
            }

            if (attachedType is StructureDataType structure)
            {
                foreach (var elem in structure.Fields)
                {
                    // For each field the parent check runs before the name check, so a field
                    // matching parentName is descended into even if a later field matches
                    // typeName.
                    if (elem is Field field && field.Name == parentName)
                    {
                        attachedType = field.AttachedType;
                        return GetAddressFromComplexTypes(typeName, ref attachedType, string.Empty,
                            out attachedTypeName);
                    }

                    if ((elem as Field)?.Name == typeName)
                    {
                        attachedTypeName = (elem as Field)?.Address.UnlocatedAddress.Name;
                        return true;

                    }
                }

            }

            if ((attachedType is FunctionBlockDataType funcBlock) && CreateSubSymbolAddressForFunctionBlock(typeName, funcBlock,
                    out string subSymbolAddress))
            {
                attachedTypeName = subSymbolAddress;
                return true;
            }

            attachedTypeName = string.Empty;
            return false;
        }

        /// <summary>
        /// Searches inputs, then outputs, then in/outs, then parameters, and returns the first
        /// field named typeName.
        /// </summary>
        private bool CreateSubSymbolAddressForFunctionBlock(string typeName, FunctionBlockDataType structure, out string subSymbolAddress)
        {
            if (SubSymbolAddressForFunctionBlock(typeName, structure.InputFields, out subSymbolAddress) ||
                SubSymbolAddressForFunctionBlock(typeName, structure.OutputFields, out subSymbolAddress) ||
                SubSymbolAddressForFunctionBlock(typeName, structure.InOutFields, out subSymbolAddress) ||
                SubSymbolAddressForFunctionBlock(typeName, structure.Parameters, out subSymbolAddress))
            {
                return true;
            }

            subSymbolAddress = string.Empty;
            return false;
        }

        private bool SubSymbolAddressForFunctionBlock(string typeName, FieldList fields, out string subSymbolAddress)
        {
            foreach (var field in fields)
            {
                if (GetUnlocatedAddressName(typeName, field, out string unlocatedAddress))
                {
                    subSymbolAddress = unlocatedAddress;
                    return true;
                }
            }

            subSymbolAddress = string.Empty;
            return false;
        }

        private bool GetUnlocatedAddressName(string typeName, object structElem, out string subSymbolAddress)
        {
            if ((structElem as Field)?.Name == typeName)
            {
                subSymbolAddress = (structElem as Field)?.Address.UnlocatedAddress.Name;
                return true;
            }

            subSymbolAddress = string.Empty;
            return false;
        }

        /// <summary>
        /// Tries each child of subSymbol in turn; once attachedType is set it is not reset for
        /// later children. Falls back to subSymbol's own unlocated name, or null when subSymbol is
        /// null.
        /// </summary>
        private string GetSubSymbolAddress(SymbolBase subSymbol, string typeName, string parentName, ref DataTypeBase attachedType)
        {
            if (subSymbol?.SubSymbols != null)
            {
                foreach (SubSymbol symbol in subSymbol.SubSymbols)
                {
                    if (attachedType == null)
                    {
                        attachedType = symbol.AttachedType;
                    }

                    if (GetAddressFromComplexTypes(typeName, ref attachedType, parentName, out string address))
                    {
                        return address;
                    }
                }
            }
            return subSymbol?.Address.UnlocatedAddress.Name;
        }
    }
}
