/*
 * Turns a PLC symbol file into symbol variables under a new symbol folder. The engine's format is
 * found first, then the connection is pointed at the file, and a link read from it supplies the
 * symbols. Each symbol's type is mapped to a variable type name, and structures are built as new
 * symbol data types along the way. The folder, the new types with their members and the accepted
 * variables are added in that order, and the link is removed from the engine's list in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.ValidationSystem;
using JaldeMex.SymbolSharing;

namespace Domain.Core.VariableManagement
{
    /// <summary>
    /// The import of a PLC's symbol file: the symbol-sharing engine reads the file in its format, and each symbol becomes
    /// a symbol variable in a new symbol folder named after the equipment; a symbol of a structure brings the structure
    /// (with its members) as a symbol data type. A symbol whose name is invalid or taken, or whose type the variables do
    /// not know, is listed in the summary instead.
    /// </summary>
    public partial class VariableService
    {
        private async Task<ImportResult> ImportSymbolsAsync(SymbolImportParams importParams, CancellationToken cancellationToken)
        {
            var result = new ImportResult();
            var format = FindSymbolFormat(importParams);
            var factory = SymbolsSharingManager.GetNewLinkFactory();
            // With no matching format, or when the engine refuses the one found, the result
            // carries only the failure key; nothing is thrown or added.
            if (format == null || !factory.SelectLinkFormat(format.ID))
            {
                result.InformationKey = "ERROR_MESSAGE_UNSUCCESS_IMPORT";
                return result;
            }

            factory.Connection.IdentifierName = importParams.FilePath;
            // If the engine is not ready to read symbols once the path is set, the file is
            // reported as corrupted rather than as an unsuccessful import.
            if (!factory.ReadyToAccessSymbols)
            {
                throw new CorruptedFileException(importParams.FilePath);
            }

            var link = factory.CreatesTheLink(null, null);
            // The finally removes the link from the engine's list whether the import returns, is
            // cancelled or throws.
            try
            {
                // The folder name falls back from the equipment name to the link's name, then to
                // the file name without extension; for example, line1.sym gives line1.
                var folder = new VariableFolder
                {
                    UniqueId = Guid.NewGuid(),
                    Name = importParams.EquipmentName ?? link.Name ?? Path.GetFileNameWithoutExtension(importParams.FilePath),
                    IsSymbol = true,
                    SymbolFilePath = importParams.FilePath,
                    SymbolFileFormat = format.ID
                };
                var names = new HashSet<string>(Select<Variable>(v => v.ParentId == null).Select(v => v.Name));
                // GetDataTypeName also stores new structures here, so a structure used by several
                // symbols is built once; ToDictionary throws if two top-level types share a name.
                var types = new Dictionary<string, VariableType>(Select<VariableType>(t => t.ParentId == null).ToDictionary(t => t.Name));
                var newTypes = new List<VariableType>();
                var variables = new List<Variable>();
                foreach (var symbol in link.Symbols.OfType<Symbol>())
                {
                    var variable = new Variable { UniqueId = Guid.NewGuid(), Name = symbol.Name, FolderId = folder.UniqueId, FolderName = folder.Name, IsSymbolVariable = true };
                    // Structure types created here stay in newTypes even if this symbol is
                    // rejected below, and they are added whenever any symbol is accepted.
                    variable.DataType = GetDataTypeName(symbol.DataTypeKind, symbol.AttachedType, types, newTypes);
                    variable.InitialValue = VariableHelper.GetDefaultInitialValue(variable.DataType);
                    var item = new NameIdPair(variable.UniqueId, variable.Name);
                    // names.Add runs only for a valid name; it then reserves the name even if the
                    // data type check rejects the symbol, so a later symbol with that name is
                    // rejected by name.
                    if (NameValidationHelper.ValidateName(ObjectType.Variable, variable.Name).Any() || !names.Add(variable.Name))
                    {
                        result.ImportSummary.AddInvalid("VariableName", item);
                    }
                    else if (variable.DataType == null)
                    {
                        result.ImportSummary.AddInvalid("VariableDataType", item);
                    }
                    else
                    {
                        variables.Add(variable);
                        result.ImportSummary.AddImported(ObjectType.Variable, item);
                    }
                }

                // Nothing is added when no symbol was accepted, not even the folder or the new
                // types; otherwise the folder and the types go in before the variables that name
                // them.
                if (variables.Count > 0)
                {
                    await AddRangeAsync(new List<VariableFolder> { folder }, null, cancellationToken).ConfigureAwait(false);
                    if (newTypes.Count > 0)
                    {
                        // Each structure is followed by its members; nested structures are
                        // separate entries in newTypes, so one level of Children covers every
                        // member.
                        await AddRangeAsync(newTypes.Concat(newTypes.SelectMany(t => t.Children)).ToList(), null, cancellationToken).ConfigureAwait(false);
                    }

                    await AddRangeAsync(variables, null, cancellationToken).ConfigureAwait(false);
                }

                importParams.ProgressReporter?.Report(new ProgressEventArgs(100, "TXT_VARIABLE_IMPORT_PROGRESS_MESSAGE"));
                result.Imported = variables.Count > 0;
                result.InformationKey = result.Imported ? null : "ERROR_MESSAGE_UNSUCCESS_IMPORT";
                return result;
            }
            finally
            {
                SymbolsSharingManager.LinkList.Remove(link);
            }
        }

        /// <summary>The engine's format of the file: the one with the extension the import names, else with the file's own.</summary>
        private static LinkFormat FindSymbolFormat(SymbolImportParams importParams)
        {
            var formats = SymbolsSharingManager.ListOfSupportedFormat.Cast<LinkFormat>().ToList();
            // The lookup tries FileFormat as a format ID, then FileFormat as an extension, then
            // the file path's own extension; the first match wins.
            return formats.FirstOrDefault(f => string.Equals(f.ID, importParams.FileFormat, StringComparison.OrdinalIgnoreCase))
                   ?? formats.FirstOrDefault(f => string.Equals(f.FileExtension, importParams.FileFormat, StringComparison.OrdinalIgnoreCase))
                   ?? formats.FirstOrDefault(f => string.Equals(f.FileExtension, Path.GetExtension(importParams.FilePath), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The variables' name of a symbol's type: an elementary type by its name, a structure by its own name (added as a
        /// symbol data type with its members the first time); null for a type the variables do not know.
        /// </summary>
        private static string GetDataTypeName(DataTypeKind kind, DataTypeBase attachedType, IDictionary<string, VariableType> types, IList<VariableType> newTypes)
        {
            // The attached structure is checked before the kind, so a structure is named by itself
            // whatever its kind.
            if (attachedType is StructureDataType structure)
            {
                // A structure already in types, whether from the store or built earlier, is reused
                // as it is and its fields are not read again.
                if (!types.ContainsKey(structure.Name))
                {
                    var type = new VariableType { UniqueId = Guid.NewGuid(), Name = structure.Name, ElementTypeName = "Structure", IsSymbolType = true };
                    // The type is registered before its fields are read, so a field whose type is
                    // this same structure gets the name back instead of recursing without end.
                    types[structure.Name] = type;
                    foreach (var field in structure.AllFields)
                    {
                        var memberType = GetDataTypeName(field.FieldTypeKind, field.AttachedType, types, newTypes);
                        // A field of unknown type is left out and the structure is kept: three
                        // fields with one unknown give two members and NoOfElements 2.
                        if (memberType != null)
                        {
                            type.Children.Add(new VariableType { UniqueId = Guid.NewGuid(), Name = field.Name, ElementTypeName = memberType, ParentId = type.UniqueId, ParentName = type.Name, IsSymbolType = true });
                        }
                    }

                    type.NoOfElements = type.Children.Count;
                    // The structure is added after its fields, so any structure inside it is
                    // already listed in newTypes ahead of it.
                    newTypes.Add(type);
                }

                return structure.Name;
            }

            switch (kind)
            {
                case DataTypeKind.BOOL: return nameof(VariableTypes.BOOL);
                case DataTypeKind.SINT: return nameof(VariableTypes.SINT);
                case DataTypeKind.USINT: return nameof(VariableTypes.USINT);
                case DataTypeKind.INT: return nameof(VariableTypes.INT);
                case DataTypeKind.UINT: return nameof(VariableTypes.UINT);
                case DataTypeKind.WORD: return nameof(VariableTypes.WORD);
                case DataTypeKind.DINT: return nameof(VariableTypes.DINT);
                case DataTypeKind.UDINT: return nameof(VariableTypes.UDINT);
                case DataTypeKind.DWORD: return nameof(VariableTypes.DWORD);
                case DataTypeKind.LINT: return nameof(VariableTypes.LINT);
                case DataTypeKind.ULINT: return nameof(VariableTypes.ULINT);
                case DataTypeKind.REAL: return nameof(VariableTypes.REAL);
                case DataTypeKind.LREAL: return nameof(VariableTypes.LREAL);
                case DataTypeKind.STRING: return nameof(VariableTypes.STRING);
                case DataTypeKind.WSTRING: return nameof(VariableTypes.WSTRING);
                case DataTypeKind.TIME: return nameof(VariableTypes.TIME);
                case DataTypeKind.DATE: return nameof(VariableTypes.DATE);
                // TOD is the only listed kind whose name differs from its variable type: it maps
                // to TIME_OF_DAY.
                case DataTypeKind.TOD: return nameof(VariableTypes.TIME_OF_DAY);
                // Any other kind gives null, so the caller lists the symbol as invalid or leaves
                // out the member.
                default: return null;
            }
        }
    }
}
