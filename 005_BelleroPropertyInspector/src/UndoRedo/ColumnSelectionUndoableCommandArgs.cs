/*
 * Holds what one column-selection command needs: the action taken, the view model to act on, and
 * the value lists from before and after it.
 */
using Bellero.Infrastructure.Defines;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.PropertyInspector.UndoRedo
{
    public class ColumnSelectionUndoableCommandArgs
    {
        public ColumnSelectionUndoableCommandArgs(UndoableActionColumnSelection action, ColumnSelectionViewModel columnSelectionVM, IList<IPropertyCollectionValue> oldValue, IList<IPropertyCollectionValue> newValue)
        {
            Action = action;
            ColumnSelectionVM = columnSelectionVM;
            OldValue = oldValue;
            NewValue = newValue;
        }
        /// <summary>
        /// Action can only be set in the constructor, while the view model and both lists stay
        /// settable afterwards.
        /// </summary>
        public UndoableActionColumnSelection Action { get; private set; }
        public ColumnSelectionViewModel ColumnSelectionVM { get; set; }
        public IList<IPropertyCollectionValue> NewValue { get; set; }
        public IList<IPropertyCollectionValue> OldValue { get; set; }
    }
}
