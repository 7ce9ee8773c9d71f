/*
 * Holds one user-defined type read from an import: its name, kind, element type, dimensions, child
 * types and the types that reference it (Ref). Parent and Root link nested types into a tree, and
 * AddToExisting acts only on entries without a Parent. UpdateName renames a type and carries the
 * change to its children and to the types that reference it.
 */
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Variable.ImportExport.Model;
using System.Collections.Generic;
using System.Diagnostics;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    [DebuggerDisplay("Name = {Name} : type : {ElementType}")]
    public sealed class ImportExportVariableType
    {
        public ImportExportVariableType()
        {
            ChildTypes = new List<ImportExportVariableType>();
            Ref = new List<ImportExportVariableType>();
            this.Folder = 0;
        }

        public IList<ImportExportVariableType> ChildTypes
        {
            get;
            internal set;
        }

        public string Dimensions
        {
            get;
            internal set;
        }

        public string ElementType
        {
            get;
            internal set;
        }

        public string Name
        {
            get;
            internal set;
        }

        public ImportExportVariableType Parent
        {
            get;
            set;
        }

        public List<ImportExportVariableType> Ref
        {
            get;
            internal set;
        }

        public ImportExportVariableType Root
        {
            get;
            set;
        }

        public bool ValidCache
        {
            get;
            internal set;
        }

        public UdtTypes VarTypeName
        {
            get;
            internal set;
        }

        public int Folder
        {
            get;
            set;
        }

        public int StringLength
        {
            get;
            set;
        }

        public bool IsSymbol
        {
            get;
            set;
        }

        public string FullName
        {
            get;
            set;
        }

        /// <summary>
        /// Child names are rebuilt by replacing the old type name inside them with the new one and
        /// then normalizing. For example, MyEnum_Red under MyEnum renamed to MyEnum1 becomes
        /// MyEnum1_Red before normalization. Every Ref entry gets the new name as its ElementType.
        /// Name is set last because the child replacement still needs the old value.
        /// </summary>
        internal void UpdateName(string newName)
        {
            if (ChildTypes.Count > 0)
            {
                foreach (var x in ChildTypes)
                {
                    x.Name = VariableNameNormalizer.Normalizer(x.Name.Replace(Name, newName));
                }
            }

            foreach (var type in Ref)
            {
                type.ElementType = newName;
            }

            Name = newName;
        }
    }
}
