/*
 * Holds the copied variable types, the copy-paste action type and the copy model type for a paste.
 * The constructor sets all three, and they are exposed through read-only properties.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Interface.Services.UserDefinedTypes
{
    [CoverageExclude]
    public class VariableTypePasteParameter
    {
        private CopyPasteActionType _actionType;
        private IEnumerable<IVariableType> _copiedVariableTypes;
        private CopyModelType _copyModelType;

        public VariableTypePasteParameter(IEnumerable<IVariableType> copiedVariableTypes, CopyPasteActionType actionType, CopyModelType copyModelType)
        {
            _copiedVariableTypes = copiedVariableTypes;
            _actionType = actionType;
            _copyModelType = copyModelType;
        }      

        public CopyPasteActionType ActionType { get{ return _actionType; } }

        /// <summary>
        /// Returns the caller's sequence without copying it here, so a deferred sequence runs each
        /// time a consumer enumerates it.
        /// </summary>
        public IEnumerable<IVariableType> CopiedVariableTypes { get{ return _copiedVariableTypes;} }
        
        public CopyModelType CopyModelType { get{ return _copyModelType;} }
    }
}
