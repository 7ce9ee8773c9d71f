/*
 * Carries the data for one undoable change to a user-defined type. Action, service and target ids
 * are fixed at construction; property name, old and new values, view models and flags are filled
 * in afterwards by the caller. The constructor resets those to empty, null or false, except that
 * IsUnderPropertyCollection starts true for ChangeUdtArrayLowerBound only.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.Infrastructure.Defines;
using Bellero.DomainLayer.Interface;
using Bellero.Modules.Variables.UserDefinedDataType.ViewModels;

namespace Bellero.Modules.Variables.VariableUndoableCommands
{
    public class UdtUndoableCommandArgs
    {
        public UndoableAction Action { get; private set; }

        public IVariableTypeService Service { get; private set; }

        /// <summary>
        /// The caller's list object itself is stored, so later changes to that list show through
        /// here.
        /// </summary>
        public IList<int> Ids { get; private set; }

        public string PropertyName { get; set; }

        public object OldValue { get; set; }

        public object NewValue { get; set; }

        public bool IsUnderPropertyCollection { get; set; }

        public string ViewModelPropertyName { get; set; }

        public bool IsOnlyViewModelChange { get; set; }

        public ArrayViewModel ArrayViewModel { get; set; }

        public StructureViewModel StructureViewModel { get; set; }

        public UdtTypes UdtType { get; set; }

        public UdtUndoableCommandArgs(
            UndoableAction action
            , IVariableTypeService variableService
            , IList<int> ids
            , UdtTypes udtType = UdtTypes.None)
        {
            this.Action = action;
            this.Service = variableService;
            this.Ids = ids;

            this.PropertyName = string.Empty;
            this.OldValue = null;
            this.NewValue = null;
            this.UdtType = udtType;
            // Only changing an array's lower bound counts as a change under a property collection;
            // every other action starts with false.
            if (action == UndoableAction.ChangeUdtArrayLowerBound)
            {
                this.IsUnderPropertyCollection = true;
            }
            else
            {
                this.IsUnderPropertyCollection = false;
            }
            this.ViewModelPropertyName = string.Empty;
            this.IsOnlyViewModelChange = false;
            this.ArrayViewModel = null;
            this.StructureViewModel = null;
        }
    }
}
