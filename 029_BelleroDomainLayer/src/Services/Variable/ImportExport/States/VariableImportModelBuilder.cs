/*
 * Turns the rows from a data provider into an import model of variable types and variables. Each
 * row's RowType decides what it becomes and where it attaches: a "VariableType" row and a
 * "Variable" row each become the current parent, and the "StructureElement" or "ChildVariable"
 * rows that follow attach to that parent. After all rows are read, types are linked to the
 * structure or union types they name as ElementType, and binding links between variables are
 * resolved. Last, top-level names are cut to their final dotted segment. Column positions come
 * from the provider's VariableMapping, keyed by column name, and only "Type" and "Name" are
 * required.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Variable;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Services.Variable.ImportExport.Model;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Bellero.DomainLayer.Services.Variable.ImportExport.States
{
    public class VariableImportModelBuilder : IVariableImportModelBuilder
    {
        private IDataProvider _reader;
        private readonly IDataProviderFactory _factory;

        public VariableImportModelBuilder(IDataProvider reader, IDataProviderFactory factory)
        {
            _reader = reader;
            _factory = factory;
        }

        /// <summary>
        /// Returns null when the provider gives no rows or lacks a "Type" or "Name" column.
        /// Otherwise it reads every row in one pass, in order, so each child row must come after
        /// the parent row it belongs to.
        /// </summary>
        public VariableImportResult GetImportDataRows()
        {
            var dataRows = _reader.GetRows();
            if (dataRows == null || !_reader.VariableMapping.ContainsKey("Type") || !_reader.VariableMapping.ContainsKey("Name"))
            {
                return null;
            }

            var complexvartypes = new List<ImportExportVariableType>();
            var complexvars = new List<ImportVariable>();
            ImportVariable parentVar = null;
            ImportExportVariableType parentVarType = null;

            foreach (var row in dataRows)
            {
                // A type row whose Type text gives UdtTypes.Unknown yields null from
                // CreateVariableType and is dropped, so it is in neither list.
                if (IsVarType(row))
                {
                    var item = this.CreateVariableType(_reader, row);
                    if (item != null)
                    {
                        // For example, the rows VariableType "S", StructureElement "a" and
                        // StructureElement "b" give S.ChildTypes = [a, b], with S as the Parent of
                        // both. A StructureElement that comes before any VariableType row gets a
                        // null Parent.
                        if (IsComplexVariableType(row))
                        {
                            parentVarType = item;
                        }
                        else
                        {
                            parentVarType?.ChildTypes.Add(item);
                            item.Parent = parentVarType;
                        }
                        complexvartypes.Add(item);
                    }
                }
                else if (IsVar(row))
                {
                    var variable = this.CreateVariable(_reader, row);
                    complexvars.Add(variable);
                    // A ChildVariable row attaches to the most recent "Variable" row. If no such
                    // row came before it, its Parent stays null.
                    if (this.IsChildVariable(row))
                    {
                        variable.Parent = parentVar;
                        // The parent's Type is looked up by matching its DataType against the
                        // names of the types collected so far. A type row placed after the
                        // variables that use it is not found here.
                        if (variable.Parent != null && variable.Parent.Type == null)
                        {
                            variable.Parent.Type = complexvartypes.FirstOrDefault(x => x.Name == variable.Parent.DataType);
                        }
                        parentVar?.ChildVariable.Add(variable);
                    }
                    // Only "Variable" rows become the parent, so consecutive ChildVariable rows
                    // all share the same parent instead of nesting.
                    if (IsComplexVariable(row))
                    {
                        parentVar = variable;
                    }
                }
            }

            // References and bindings are resolved while names are still untrimmed, so binding
            // texts are compared with the full imported names before NormalizationVariableName
            // shortens them.
            UpdateRef(complexvartypes, complexvars);
            return NormalizationVariableName(new VariableImportResult
                {
                    Types = complexvartypes,
                    Variables = complexvars
                });
        }

        /// <summary>
        /// Groups the variables by their Binding text. Every variable whose Name equals one of
        /// those texts receives all the variables bound to it; for example, if X and Y both have
        /// Binding "P", the variable named "P" gets X and Y in its Bindings. Array-indirect
        /// variables are then also linked to the variables their expression refers to.
        /// </summary>
        public void UpdateBinding(List<ImportVariable> variables)
        {
            var bindings = variables.Where(x => !string.IsNullOrEmpty(x.Binding))
                .GroupBy(x => x.Binding)
                .ToDictionary(x => x.Key, y => y);
            foreach (var item in variables)
            {
                if (bindings.ContainsKey(item.Name))
                {
                    item.Bindings.AddRange(bindings[item.Name]);
                }

                if (item.IsArrayIndirect)
                {
                    // The expression is the Binding and the BindProperty joined by a dot. The
                    // result is used only when the factory returns an ArrayIndirectWrapperNode.
                    var bindSourceWrapperNodes = _factory.GetVariableIndirectExpression(item.Binding + "." + item.BindProperty) as ArrayIndirectWrapperNode;
                    if (bindSourceWrapperNodes != null)
                    {
                        foreach (var node in bindSourceWrapperNodes.Flatten().OfType<BindSourceWrapperNode>())
                        {
                            // Removes "[undefined]" and drops the last dotted segment, so the
                            // element name "A.B[undefined].C" gives the lookup key "A.B", which is
                            // compared with each variable's FullName.
                            var names = node.Binding.ElementName.Replace("[undefined]", "").Split('.');
                            var v = variables.FirstOrDefault(x => x.FullName == string.Join(".", names.Take(names.Length - 1)));
                            // When the matched variable has a parent, the indirect variable is
                            // recorded on the parent rather than on the matched member itself.
                            if (v != null && v.Parent != null)
                            {
                                v.Parent.Bindings.Add(item);
                            }
                            else if (v != null)
                            {
                                v.Bindings.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the required Name column and then each optional column only when the mapping has
        /// it. A missing optional column leaves that property at the ImportVariable's own default.
        /// </summary>
        private ImportVariable CreateVariable(IDataProvider reader, ImportRow item)
        {
            var retentiveEnabled = false;
            var variableLength = false;
            var numberOfBytes = 0;
            var dataSharing = DataSharing.None;

            var importedVariable = new ImportVariable(_factory)
            {
                NameIndex = reader.VariableMapping["Name"],
                Name = item.RowValues[reader.VariableMapping["Name"]],
                OriginalName = item.RowValues[reader.VariableMapping["Name"]],
                ImportRow = item,
            };

            if (reader.VariableMapping.ContainsKey("RetentiveEnabled"))
            {
                var retentiveEnabledValue = item.RowValues[reader.VariableMapping["RetentiveEnabled"]];
                // Empty text gives false. Otherwise Convert.ToBoolean accepts only "True" or
                // "False" in any case and throws a FormatException for any other text.
                importedVariable.RetentiveEnabled = !string.IsNullOrEmpty(retentiveEnabledValue) ? Convert.ToBoolean(retentiveEnabledValue, CultureInfo.InvariantCulture) : false;
            }
            
            if (reader.VariableMapping.ContainsKey("BindObject"))
            {
                importedVariable.BindingIndex = reader.VariableMapping["BindObject"];
            }

            if (reader.VariableMapping.ContainsKey("Source"))
            {
                importedVariable.Source = item.RowValues[reader.VariableMapping["Source"]];
                // The comparison is case-sensitive, so only the exact source "Internal" skips
                // reading the Address, and a null Address cell becomes an empty string.
                if (!string.Equals("Internal", importedVariable.Source) && reader.VariableMapping.ContainsKey("Address"))
                {
                    importedVariable.Address = item.RowValues[reader.VariableMapping["Address"]] ?? string.Empty;
                }
            }

            if (reader.VariableMapping.ContainsKey("MinValue"))
            {
                importedVariable.Lower = item.RowValues[reader.VariableMapping["MinValue"]];
            }

            if (reader.VariableMapping.ContainsKey("MaxValue"))
            {
                importedVariable.Upper = item.RowValues[reader.VariableMapping["MaxValue"]];
            }
            
            if (reader.VariableMapping.ContainsKey("DataSharing"))
            {
                // A value that cannot be parsed falls back to None. A missing DataSharing
                // column leaves the variable at its own default.
                importedVariable.DataSharing = Enum.TryParse(item.RowValues[reader.VariableMapping["DataSharing"]], out dataSharing) ? dataSharing : DataSharing.None;
            }

            if (reader.VariableMapping.ContainsKey("VariableLength"))
            {
                // Text that bool.TryParse rejects gives false, and text that int.TryParse rejects
                // in the next block gives a size of 0.
                importedVariable.VariableLength = bool.TryParse(item.RowValues[reader.VariableMapping["VariableLength"]], out variableLength) ? variableLength : false;
            }            

            if (reader.VariableMapping.ContainsKey("NumberOfBytes"))
            {
                importedVariable.Size = int.TryParse(item.RowValues[reader.VariableMapping["NumberOfBytes"]], out numberOfBytes) ? numberOfBytes : 0;
            }

            if (reader.VariableMapping.ContainsKey("AddressEnabled"))
            {
                var addressEnabledValue = item.RowValues[reader.VariableMapping["AddressEnabled"]];
                importedVariable.AddressEnabled = !string.IsNullOrEmpty(addressEnabledValue) ? Convert.ToBoolean(addressEnabledValue, CultureInfo.InvariantCulture) : false;
            }

            if (reader.VariableMapping.ContainsKey("Comments"))
            {
                importedVariable.Comments = item.RowValues[reader.VariableMapping["Comments"]];
            }

            if (reader.VariableMapping.ContainsKey("BindObject"))
            {
                var bind = item.RowValues[reader.VariableMapping["BindObject"]];
                // BindField is read whenever the BindObject column exists, even when the bind cell
                // is empty. Binding and IsArrayIndirect are set only for a non-empty bind.
                if (reader.VariableMapping.ContainsKey("BindField"))
                {
                    importedVariable.BindProperty = item.RowValues[reader.VariableMapping["BindField"]];
                }

                if (!string.IsNullOrEmpty(bind))
                {
                    importedVariable.Binding = bind;
                    if (BindingHelper.IsArrayIndirect(bind))
                    {
                        importedVariable.IsArrayIndirect = true;
                    }
                }
            }

            // This call sets DataType from the Type column and, when that column exists, sets
            // InitialValue.
            UpdateValue(item, importedVariable, reader);

            if (reader.VariableMapping.ContainsKey("FolderName"))
            {
                importedVariable.FolderName = item.RowValues[reader.VariableMapping["FolderName"]];
            }

            return importedVariable;
        }

        /// <summary>
        /// Returns null when the Type text does not parse to a known UdtTypes value. ElementType
        /// goes through GetDataType, so "TOD" and "DT" element types are stored in their long form.
        /// </summary>
        private ImportExportVariableType CreateVariableType(IDataProvider reader, ImportRow item)
        {
            var variableType = this.GetTypeName(item);
            if (variableType == UdtTypes.Unknown)
            {
                return null;
            }

            var complexvartype = new ImportExportVariableType
            {
                Name = item.RowValues[reader.VariableMapping["Name"]],
                VarTypeName = variableType,
                ElementType = reader.VariableMapping.ContainsKey("ElementType") ? this.GetDataType(item.RowValues[reader.VariableMapping["ElementType"]]) : null,
            };

            if (reader.VariableMapping.ContainsKey("Dimensions"))
            {
                complexvartype.Dimensions = item.RowValues[reader.VariableMapping["Dimensions"]];
            }

            return complexvartype;
        }

        /// <summary>
        /// Maps only the exact, case-sensitive abbreviations "TOD" and "DT" to their long names;
        /// any other value, including null or blank text, is returned unchanged.
        /// </summary>
        private string GetDataType(string datatype)
        {
            if (string.IsNullOrWhiteSpace(datatype))
            {
                return datatype;
            }
            else if (datatype.Equals("TOD"))
            {
                return "TIME_OF_DAY";
            }
            else if (datatype.Equals("DT"))
            {
                return "DATE_AND_TIME";
            }
            else
            {
                return datatype;
            }
        }

        private UdtTypes GetTypeName(ImportRow row)
        {
            var typeString = row.RowValues[_reader.VariableMapping["Type"]];
            // Only an exactly empty Type cell on a StructureElement row counts as Structure. A
            // null cell, or an empty Type on any other row type, goes to the enum parse, which
            // fails and gives Unknown.
            if (row.RowValues[_reader.VariableMapping["Type"]] == string.Empty && row.RowType == "StructureElement")
            {
                return UdtTypes.Structure;
            }

            var variableType = UdtTypes.Unknown;
            if (!Enum.TryParse(typeString, out variableType))
            {
                return UdtTypes.Unknown;
            }

            return variableType;
        }

        private bool IsChildVariable(ImportRow item)
        {
            return item.RowType == "ChildVariable";
        }

        private bool IsComplexVariable(ImportRow item)
        {
            return item.RowType == "Variable";
        }

        private bool IsComplexVariableType(ImportRow item)
        {
            return item.RowType == "VariableType";
        }

        private bool IsVar(ImportRow row)
        {
            return row.RowType == "Variable" || row.RowType == "ChildVariable";
        }

        private bool IsVarType(ImportRow row)
        {
            return row.RowType == "VariableType" || row.RowType == "StructureElement";
        }

        /// <summary>
        /// Only types and variables without a Parent are renamed, so "Lib.Module.Speed" becomes
        /// "Speed" while child names are kept as they are. The same objects are changed in place
        /// and the same result is returned.
        /// </summary>
        private VariableImportResult NormalizationVariableName(VariableImportResult result)
        {
            foreach (var complexvartype in result.Types)
            {
                if (complexvartype.Parent == null)
                {
                    complexvartype.UpdateName(VariableNameNormalizer.Normalizer(complexvartype.Name));
                }
            }
            foreach (var complexvar in result.Variables)
            {
                if (complexvar.Parent == null)
                {
                    complexvar.UpdateName(VariableNameNormalizer.Normalizer(complexvar.Name));
                }
            }
            return result;
        }

        /// <summary>
        /// Groups the types by ElementType. Each Structure or Union type whose Name matches a group
        /// receives that group in its Ref list and becomes the Root of every type in the group. For
        /// example, an array type "Arr" with ElementType "S" and a structure "S" give S.Ref = [Arr]
        /// and Arr.Root = S.
        /// </summary>
        private void UpdateRef(List<ImportExportVariableType> types, List<ImportVariable> variables)
        {
            var reference = types.Where(x => !string.IsNullOrEmpty(x.ElementType)).GroupBy(x => x.ElementType).ToDictionary(x => x.Key, y => y);
            foreach (var item in types)
            {
                if (reference.ContainsKey(item.Name))
                {
                    if (item.VarTypeName == UdtTypes.Structure || item.VarTypeName == UdtTypes.Union)
                    {
                        item.Ref.AddRange(reference[item.Name]);
                        foreach (var refType in reference[item.Name])
                        {
                            refType.Root = item;
                        }
                        // Removing the key means that, when several structure or union types share
                        // a name, only the first one in list order takes the referring types.
                        // Types of any other kind with that name leave the group for later.
                        reference.Remove(item.Name);
                    }
                }
            }

            UpdateBinding(variables);
        }

        private void UpdateValue(ImportRow item, ImportVariable variable, IDataProvider reader)
        {
            // DataType is set from the Type column even when there is no InitialValue column to
            // read.
            var datatype = this.GetDataType(item.RowValues[reader.VariableMapping["Type"]]);
            variable.DataType = datatype;
            var columnIndex = -1;
            if (!reader.VariableMapping.TryGetValue("InitialValue", out columnIndex))
            {
                return;
            }

            var value = item.RowValues[columnIndex];
            // A TIME_OF_DAY initial value given as whole milliseconds becomes TimeSpan text, so
            // "3723000" becomes "01:02:03". Text that does not parse as a long is stored
            // unchanged.
            if (datatype == "TIME_OF_DAY")
            {
                long time = 0;
                if (long.TryParse(value, out time))
                {
                    value = TimeSpan.FromMilliseconds(time).ToString();
                }
            }

            variable.InitialValue = value;
        }
    }
}
