/*
 * Contract for a view model that holds the variable list and its undo-redo stack and reacts to
 * added and edited variables. It also lets callers switch the subscription to variable additions
 * on and off, and cancel an edit.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.Modules.Variables.ViewModels;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.Modules.Variables.Views;

namespace Bellero.Modules.Variables.Interfaces
{
    public interface IVariableViewModel
    {
        IUndoRedoStack                              UndoRedoStack { get; }

        ObservableCollection<VariableItemViewModel> Variables { get; }

        void OnVariableAdded(RefreshVariablesEvent args, List<VariableItemViewModel> itemViewModels = null);

        /// <summary>
        /// Both arguments are dynamic, so their types are checked only at run time.
        /// </summary>
        void OnVariableItemUpdated(dynamic variableItemViewModel, dynamic modifiedColumnName);

        void ResetPi(IVariable variable);

        void SetObjectViewModel(VariableItemViewModel viewModel = null);

        void SubscribeVariableAddition();

        void UnsubscribeVariableAddition();
        
        void CancelEdit();
    }
}
