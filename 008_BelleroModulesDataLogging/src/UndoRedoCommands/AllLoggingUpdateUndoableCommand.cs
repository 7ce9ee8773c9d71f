/*
 * Undoable change of one named property on the logging service's AllDataLogging object. The
 * constructor stores the property name with its old and new values. Redo writes the new value and
 * undo writes the old one, both through the inherited UpdateProperty.
 */
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.DataLogging.UndoRedoCommands
{
    public class AllLoggingUpdateUndoableCommand : ExtendedUndoableCommand
    {
        private ILoggingService mLoggingService;
        private object mNewValue;
        private object mOldValue;
        private string mPropertyName;

        public AllLoggingUpdateUndoableCommand(string propertyName, object oldValue, object newValue, ILoggingService loggingService, IScreenFocusManager manager = null)
            : base(manager)
        {
            mPropertyName = propertyName;
            mOldValue = oldValue;
            mNewValue = newValue;

            this.mLoggingService = loggingService;
        }

        protected override void ConcreteRedo()
        {
            // AllDataLogging is read on each redo and undo, not at construction, so whatever
            // object the service holds at that moment is updated.
            UpdateProperty(mLoggingService.AllDataLogging, mPropertyName, mNewValue);
        }

        protected override void ConcreteUndo()
        {
            UpdateProperty(mLoggingService.AllDataLogging, mPropertyName, mOldValue);
        }
    }
}
