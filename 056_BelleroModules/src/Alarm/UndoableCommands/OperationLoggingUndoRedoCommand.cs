/*
 * Undoable change of one property on an IOperationLog settings object. The constructor passes the
 * old and new values through UndoRedoHelper.GetValueData. Redo writes the stored new value back
 * through the base UpdateProperty, and undo writes the old value.
 */
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.Alarm.UndoableCommands
{
    internal class OperationLoggingUndoRedoCommand : ExtendedUndoableCommand
    {
        private IOperationLog _logSettings;

        private object mNewValue;
        private object mOldValue;
        private string _propertyName;

        public OperationLoggingUndoRedoCommand(string propertyName, IOperationLog logSettings, object oldValue, object newValue)
            : base(null)
        {
            _propertyName = propertyName;
            _logSettings = logSettings;
            mOldValue = UndoRedoHelper.GetValueData(oldValue);
            mNewValue = UndoRedoHelper.GetValueData(newValue);
        }

        protected override void ConcreteRedo()
        {
            SetProperty(mNewValue);
        }

        protected override void ConcreteUndo()
        {
            SetProperty(mOldValue);
        }

        /// <summary>
        /// updatePropertyViewModel is left at its default here, while the alarm command forces it
        /// on.
        /// </summary>
        private void SetProperty(object value)
        {
            UpdateProperty(this._logSettings, _propertyName, value);
        }
    }
}
