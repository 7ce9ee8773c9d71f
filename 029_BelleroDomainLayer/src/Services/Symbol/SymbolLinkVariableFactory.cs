/*
 * Collects type descriptions taken from symbols and turns them into variable types. AddArray and
 * the three-argument AddStructure queue ImportExportVariableType entries in _types, all with
 * IsSymbol set. The structure overload also queues each element built by CreateStructureElement,
 * with its Parent set. The two-argument AddStructure instead creates a structure at once through
 * the type service. CreateVariableTypes comes last: UpdateRef links element types to the queued
 * structures and arrays they name. TryCreateVariableTypes then creates the valid root types and
 * their valid elements, adding the names of skipped ones to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Variable.ImportExport;
using Bellero.DomainLayer.Services.Variable.ImportExport.States;

namespace Bellero.DomainLayer.Services.Symbol
{
    internal class SymbolLinkVariableFactory: VariableImportFactory
    {
        private readonly IVariableTypeService _typeService;
        private List<ImportExportVariableType> _types;
        private IVariableService _variableService;
        public SymbolLinkVariableFactory(IVariableService variableService, IVariableTypeService typeService): base(variableService, typeService, true)
        {
            _typeService = typeService;
            _variableService = variableService;
            _types = new List<ImportExportVariableType>();
        }

        /// <summary>
        /// Only queues the description; nothing is created until CreateVariableTypes, where
        /// IsValidArray checks the dimensions.
        /// </summary>
        public void AddArray(string name, string arrayType, int folderId, string dimensions, int stringLength)
        {
            var item = new ImportExportVariableType
            {
                Name = name,
                StringLength = stringLength,
                VarTypeName = UdtTypes.Array,
                Folder = folderId,
                ElementType = arrayType,
                Dimensions = dimensions,
                IsSymbol = true
            };
            _types.Add(item);
        }

        /// <summary>
        /// Unlike the queued overload, this creates the structure immediately and never adds it to
        /// _types, so UpdateRef does not link elements to it.
        /// </summary>
        public IVariableType AddStructure(string name, int folderId)
        {
            var variableType = _typeService.AddStructure(name, folderId, true, false);
            variableType.IsSymbol = true;
            return variableType;
        }

        public ImportExportVariableType CreateStructureElement(string name, string dataType, int folderId, string fullName)
        {
            // Passes a string length of -1 to the full overload.
            return CreateStructureElement(name, dataType, folderId, -1, fullName);
        }

        /// <summary>
        /// Validates the dimension string of the array.
        /// </summary>
        /// <param name="dimensionString">dimensionString</param>
        /// <returns>Returns true if valid else false</returns>
        public  bool IsValidDimension(string dimensionString)
        {
            // Example: "0:9,0:4" gives bounds "0" and "0". Only the text before each ':' is
            // compared with GetMaximumVariableCount, and a bound that is not an integer is
            // accepted.
            var dimensions = dimensionString.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var dimension in dimensions)
            {
                var bound = dimension.Split(':').First();
                if (int.TryParse(bound, out var result) && result > _variableService.GetMaximumVariableCount())
                {
                    return false;
                }
            }

            return true;
        }
        private bool IsValidArray(ImportExportVariableType item,ref List<string> ignoredVariables)
        {
            var dimensions = item?.Dimensions;
            // Requires non-empty dimensions whose text before the first ':' is non-empty (":5"
            // fails) before the per-dimension bound check.
            if (!string.IsNullOrEmpty(dimensions) && !string.IsNullOrEmpty(dimensions.Split(':').FirstOrDefault()) && IsValidDimension(dimensions))
            {
                return true;
            }
            // Rejected arrays are reported by Name, whereas TryCreateVariableTypes prefers
            // FullName.
            ignoredVariables.Add(item?.Name);
            return false;
        }

        public ImportExportVariableType CreateStructureElement(string name, string dataType, int folderId, int stringLength, string fullName)
        {
            return new ImportExportVariableType
            {
                Name = name,
                VarTypeName = UdtTypes.Structure,
                Folder = folderId,
                StringLength = stringLength,
                ElementType = dataType,
                IsSymbol = true,
                FullName = fullName
            };
        }

        public void CreateVariableTypes(List<string> ignoredTypes)
        {
            // UpdateRef runs first, so every Ref and Root link is in place before any type is
            // created.
            UpdateRef();
            TryCreateVariableTypes(ignoredTypes);
        }
        internal void AddStructure(string name, int folderId, IList<ImportExportVariableType> structureElemts)
        {
            var item = new ImportExportVariableType
            {
                Name = name,
                VarTypeName = UdtTypes.Structure,
                Folder = folderId,
                ChildTypes = structureElemts,
                IsSymbol = true
            };
            _types.Add(item);
            // Elements enter _types right after their structure so UpdateRef can link them. Their
            // non-null Parent keeps TryCreateVariableTypes from treating them as roots.
            foreach (var element in item.ChildTypes)
            {
                element.Parent = item;
                _types.Add(element);
            }
        }
        private string GetTypeName(string elementType)
        {
            // Drops the first dot-separated segment: "Symbols.Motor.Data" becomes "Motor.Data",
            // and a name with no dot becomes an empty string.
            return string.Join(".", elementType.Split('.').Skip(1));
        }

        private void TryCreateVariableTypes(List<string> ignoredTypes)
        {
            foreach (var type in _types)
            {
                // Elements are skipped here and handled only through their structure's ChildTypes.
                if (type.Parent == null)
                {
                    if (IsValidSymbolType(type))
                    {
                        // Invalid arrays are recorded inside IsValidArray, so this branch adds
                        // nothing to ignoredTypes itself.
                        if (type.VarTypeName == UdtTypes.Array && IsValidArray(type, ref ignoredTypes))
                        {
                            CreateVariableType(type);
                        }
                        if (type.VarTypeName == UdtTypes.Structure)
                        {
                            // The structure is created before its elements. An element with
                            // ValidCache false is skipped and recorded without stopping the rest.
                            CreateVariableType(type);
                            foreach (var item in type.ChildTypes)
                            {
                                if (item.ValidCache)
                                {
                                    CreateVariableType(item);
                                }
                                else
                                {
                                    ignoredTypes.Add(!string.IsNullOrEmpty(item.FullName) ? item.FullName : item.Name);
                                }
                            }
                        } 
                    }
                    else
                    {
                        ignoredTypes.Add(!string.IsNullOrEmpty(type.FullName) ? type.FullName : type.Name);
                    }
                }
            }
        }
        private void UpdateRef()
        {
            // Groups every entry that has an ElementType by that type name minus its first
            // segment; for example, an element typed "S.Motor" falls under "Motor".
            var variableRef = _types.Where(x => !string.IsNullOrEmpty(x.ElementType)).GroupBy(x => GetTypeName(x.ElementType)).ToDictionary(x => x.Key, y => y);
            foreach (var variableRootName in _types)
            {
                if (variableRef.ContainsKey(variableRootName.Name))
                {
                    if (variableRootName.VarTypeName == UdtTypes.Structure || variableRootName.VarTypeName == UdtTypes.Array)
                    {
                        // Only a structure or array whose Name equals a key takes the group: its
                        // Ref gains the referring entries, and each of them gets Root pointing
                        // back at it.
                        variableRootName.Ref.AddRange(variableRef[variableRootName.Name]);
                        foreach (var typ in variableRef[variableRootName.Name])
                        {
                            typ.Root = variableRootName;
                        }
                        // Removing the key means the first matching entry in _types order claims
                        // the group, so a later entry with the same name gets no references.
                        variableRef.Remove(variableRootName.Name);
                    }
                }
            }
        }
    }
}
