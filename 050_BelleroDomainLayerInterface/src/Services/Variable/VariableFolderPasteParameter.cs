/*
 * Holds the copied variable folders and the copy model type for a paste. Both can be replaced
 * after construction.
 */
using Bellero.DomainLayer.Interface.Models.Variable;

using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
    public class VariableFolderPasteParameter
    {
        private IEnumerable<IVariableFolder> copiedVariableFolders;
        private CopyModelType copyModelType;

        public VariableFolderPasteParameter(IEnumerable<IVariableFolder> copiedVariableFolders, CopyModelType copyModelType)
        {
            // The constructor assigns through the public properties rather than the fields, so any
            // logic added to those setters also runs at construction.
            this.CopiedVariableFolders = copiedVariableFolders;
            this.CopyModelType = copyModelType;
        }
     
        public IEnumerable<IVariableFolder> CopiedVariableFolders
        {
            get
            {
                return copiedVariableFolders;
            }
            // The setter is public, so the folder sequence can be swapped after the object is
            // built.
            set
            {
                this.copiedVariableFolders = value;
            }
        }
        
        public CopyModelType CopyModelType
        {
            get
            {
                return copyModelType;
            }
            set
            {
                this.copyModelType = value;
            }
        }
    }
}
