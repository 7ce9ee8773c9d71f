/*
 * One variable row from an import, holding its parsed fields, its child variables and the
 * variables that bind to it. FullName joins FolderName and Name with a dot. UpdateName renames the
 * model and its children. UpdateImportRow writes a new name back into the raw row and rewrites the
 * binding cells of dependent variables, re-parsing the expression when a binding is
 * array-indirect.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interfaces.Variable.ImportExport;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    [DebuggerDisplay("Name = {Name}")]
    public sealed class ImportVariable
    {
        /// <summary>
        /// Set only by the second constructor. Without it, array-indirect bindings keep their
        /// current Binding text when the row is rewritten.
        /// </summary>
        private readonly IDataProviderFactory _dataProviderFactory;

        public ImportVariable()
        {
            ChildVariable = new List<ImportVariable>();
            Bindings = new List<ImportVariable>();
        }

        public ImportVariable(IDataProviderFactory dataProviderFactory) : this()
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public string Address { get; internal set; } = string.Empty;

        public bool AddressEnabled
        {
            get;
            internal set;
        }

        public string Binding
        {
            get;
            set;
        }

        public int BindingIndex
        {
            get;
            internal set;
        }

        /// <summary>
        /// Variables whose binding points at this one; UpdateImportRow rewrites each of them.
        /// </summary>
        public List<ImportVariable> Bindings
        {
            get;
            internal set;
        }

        public string BindProperty
        {
            get;
            set;
        }

        public List<ImportVariable> ChildVariable
        {
            get;
            internal set;
        }

        public string Comments { get; set; } = string.Empty;

        public DataSharing DataSharing
        {
            get;
            internal set;
        }

        public string DataType
        {
            get;
            internal set;
        }

        public string ElementType
        {
            get
            {
                // Taken from the linked Type, so it is null when no type is attached.
                return Type?.Name;
            }
        }

        public string FolderName
        {
            get;
            set;
        }

        public string FullName
        {
            get
            {
                if (!string.IsNullOrEmpty(FolderName))
                {
                    return FolderName + "." + Name;
                }
                else
                {
                    return Name;
                }
            }
        }

        public string InitialValue { get; internal set; } = string.Empty;

        public string Lower { get; internal set; } = string.Empty;

        public ImportRow ImportRow
        {
            get;
            set;
        }

        public bool IsArrayIndirect
        {
            get;
            internal set;
        }

        public string Name
        {
            get;
            internal set;
        }

        /// <summary>
        /// -1 means there is no name cell in the row to rewrite.
        /// </summary>
        public int NameIndex { get; internal set; } = -1;

        public string OriginalName
        {
            get;
            internal set;
        }

        public ImportVariable Parent
        {
            get;
            set;
        }

        public bool RetentiveEnabled
        {
            get;
            internal set;
        }

        public int Size
        {
            get;
            internal set;
        }

        public string Source
        {
            get;
            internal set;
        }

        public ImportExportVariableType Type
        {
            get;
            internal set;
        }

        public string Upper { get; internal set; } = string.Empty;

        public bool VariableLength
        {
            get;
            set;
        }

        /// <summary>
        /// Replaces only the last match, found with current-culture, case-insensitive comparison,
        /// and returns source unchanged when there is no match. Example: ("a[i].Value.Value",
        /// ".Value", "") finds the match at index 10 and gives "a[i].Value".
        /// </summary>
        public static string ReplaceLastOccurrence(string source, string find, string replace)
        {
            int place = source.LastIndexOf(find, System.StringComparison.CurrentCultureIgnoreCase);

            if (place == -1)
            {
                return source;
            }

            return source.Remove(place, find.Length).Insert(place, replace);
        }

        /// <summary>
        /// Does nothing when the name equals OriginalName. Otherwise it writes the name into the
        /// row's name cell and has each dependent replace references to OriginalName.
        /// </summary>
        public void UpdateImportRow(string name)
        {
            if (name == OriginalName)
            {
                return;
            }

            if (NameIndex != -1)
            {
                ImportRow.RowValues[NameIndex] = name;
            }

            foreach (var binding in Bindings)
            {
                binding.UpdateBindings(name, OriginalName);
            }
        }

        internal void UpdateName(string newName)
        {
            string orgName = Name;
            // Example with a folder: FolderName "Plant", Name "Pump", newName "Plant.Pump1" keeps
            // folder "Plant" and, below, cuts newName to "Pump1". Without a folder, Name "Pump"
            // and newName "Pump1" give newFolderName "Pump", which equals the old name, so
            // FolderName is left empty.
            string newFolderName = string.IsNullOrEmpty(FolderName) ? (Name.EndsWith("." + newName, System.StringComparison.Ordinal) ? Name.Substring(0, Name.Length - newName.Length).TrimEnd('.') : Name) : FolderName;

            if (!string.IsNullOrEmpty(FolderName))
            {
                if (newName.Contains("."))
                {
                    newName = (newName.StartsWith(newFolderName + ".", System.StringComparison.Ordinal) ? newName.Substring(newFolderName.Length) : newName).TrimStart('.');
                }
            }

            foreach (var x in ChildVariable)
            {
                // This is a plain substring replace; for example, child Pump.Speed becomes
                // Pump1.Speed.
                x.Name = x.Name.Replace(orgName, newName);
            }

            if (!string.Equals(newFolderName, orgName, System.StringComparison.OrdinalIgnoreCase))
            {
                FolderName = newFolderName;
            }

            Name = newName;
        }

        /// <summary>
        /// Only rows with a binding cell are changed. A direct binding simply becomes the new name.
        /// An array-indirect binding is re-parsed with ".BindProperty" appended, its bind sources
        /// are mapped from oldName to name, and it is printed back with that suffix removed. The
        /// result is then written into the row cell.
        /// </summary>
        private void UpdateBindings(string name, string oldName)
        {
            if (this.BindingIndex != -1)
            {
                if (!this.IsArrayIndirect)
                {
                    this.Binding = name;
                }
                else
                {
                    var expression = this.ImportRow.RowValues[this.BindingIndex];
                    if (_dataProviderFactory != null)
                    {
                        if (_dataProviderFactory.GetVariableIndirectExpression($"{expression}.{this.BindProperty}") is ArrayIndirectWrapperNode arrayIndirectNode)
                        {
                            this.updateBindingWrapper(arrayIndirectNode, name, oldName);
                            this.Binding = ReplaceLastOccurrence(arrayIndirectNode.ToExpressionString(), $".{this.BindProperty}", "");
                        }
                    }
                }

                ImportRow.RowValues[BindingIndex] = this.Binding;
            }
        }

        private void updateBindingWrapper(TreeNodeBase<ExpressionWrapperNode> node, string name, string oldName)
        {
            // Flatten walks the expression tree; only BindSourceWrapperNode entries get the
            // renaming executer.
            foreach (var wrapperNode in node.Flatten())
            {
                if (wrapperNode is BindSourceWrapperNode bindSourceWrapperNode)
                {
                    bindSourceWrapperNode.CustomExecuter = new BindSourceNodeExpresionStringProvider(oldName, name);
                }
            }
        }
    }
}
