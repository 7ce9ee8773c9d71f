/*
 * Wraps selecting or unselecting all columns as an undoable command. The constructor stores the
 * arguments and sets a description. Redo replays the action with the new value list, and undo
 * applies the opposite action with the old list.
 */
using Bellero.Infrastructure.Defines;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using System.Collections.Generic;

namespace Bellero.PropertyInspector.UndoRedo
{
    public class ColumnSelectionUndoableCommand : UndoableCommand
    {
        /// <summary>
        /// Stays null when the constructor gets null; every use goes through ?., so redo and undo
        /// then do nothing.
        /// </summary>
        private ColumnSelectionUndoableCommandArgs cArgs = null;
        public ColumnSelectionUndoableCommand(ColumnSelectionUndoableCommandArgs args) : base()
        {
            cArgs = args;
            //SelectionUndo Description
            if (cArgs?.Action == UndoableActionColumnSelection.SelectAll)
                base.Description = "SelectAll";

            else if (cArgs?.Action == UndoableActionColumnSelection.UnSelectAll)
                base.Description = "UnSelectAll";

        }
        protected override void ConcreteRedo()
        {
            switch (cArgs?.Action)
            {
                case UndoableActionColumnSelection.SelectAll:
                    SelectAll(cArgs?.NewValue);

                    break;
                case UndoableActionColumnSelection.UnSelectAll:
                    UnSelectAll(cArgs?.NewValue);

                    break;
            }
        }

        protected override void ConcreteUndo()
        {
            // Undo inverts the action: undoing a select-all runs the unselect path with OldValue,
            // and undoing an unselect-all runs the select path.
            switch (cArgs?.Action)
            {
                case UndoableActionColumnSelection.SelectAll:
                    UnSelectAll(cArgs?.OldValue);

                    break;
                case UndoableActionColumnSelection.UnSelectAll:
                    SelectAll(cArgs?.OldValue);

                    break;
            }
        }

        private void SelectAll(IList<IPropertyCollectionValue> value)
        {
          // Hands the list to the view model's UndoUnselectAllMethod; skipped when either the
          // arguments or the view model is null.
          cArgs?.ColumnSelectionVM?.UndoUnselectAllMethod(value);
        }

        private void UnSelectAll(IList<IPropertyCollectionValue> value)
        {
            cArgs?.ColumnSelectionVM?.UndoSelectAllMethod(value);
        }

    }
}
