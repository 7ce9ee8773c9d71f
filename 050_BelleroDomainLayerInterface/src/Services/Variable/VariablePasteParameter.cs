/*
 * Holds what a variable paste needs: the copied variables, an optional destination folder id, the
 * action type and the copy model type. All four are settable after construction.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Interface.Services.Variable
{
    [CoverageExclude]
    public class VariablePasteParameter
    {
        private CopyPasteActionType actionType;
        private IEnumerable<IVariable> copiedVariables;
        private CopyModelType copyModelType;
        /// <summary>
        /// Nullable: a null passed to the constructor is kept as is and returned by
        /// DestinationFolderID.
        /// </summary>
        private int? destinationFolderID;

        /// <summary>
        /// Unlike VariableFolderPasteParameter, this constructor writes the fields directly, so any
        /// setter logic would not run for the initial values.
        /// </summary>
        public VariablePasteParameter(IEnumerable<IVariable> copiedVariables, int? destinationFolderID, CopyPasteActionType actionType, CopyModelType copyModelType)
        {
            this.copiedVariables = copiedVariables;
            this.destinationFolderID = destinationFolderID;
            this.actionType = actionType;
            this.copyModelType = copyModelType;
        }

        public CopyPasteActionType ActionType
        {
            get
            {
                return actionType;
            }
            set
            {
                this.actionType = value;
            }
        }

        public IEnumerable<IVariable> CopiedVariables
        {
            get
            {
                // Hands back the caller's sequence without copying it, so a deferred sequence is
                // evaluated again on each enumeration.
                return copiedVariables;
            }
            set
            {
                this.copiedVariables = value;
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

        public int? DestinationFolderID
        {
            get
            {
                return destinationFolderID;
            }
            set
            {
                this.destinationFolderID = value;
            }
        }
    }
}
