/*
 * Undoes and redoes a change to one variable folder property by writing the stored old or new
 * value back. Each call looks the folder up again by id through the variable service, so a folder
 * that no longer exists is skipped silently, and only the Name property is applied; any other
 * property name changes nothing.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interface.Models.Variable;

namespace Bellero.Modules.Variables.VariableUndoableCommands
{
    public class VariableFolderUndoableCommand : UndoableCommand
    {
        protected override void ConcreteRedo()
        {
            UpdateProperty(mNewValue);
        }

        protected override void ConcreteUndo()
        {
            UpdateProperty(mOldValue);
        }

        public VariableFolderUndoableCommand(int folderId, string propertyName, object oldValue, object newValue, IVariableService variableService)
        {
            mVariableService = variableService;
            mFolderId = folderId;
            mPropertyName = propertyName;
            mOldValue = oldValue;
            mNewValue = newValue;
        }

        private void UpdateProperty(object value)
        {
            IVariableFolder folder = mVariableService.FindFolderById(mFolderId);

            if (folder == null)
                return;

            if (mPropertyName == "Name")
                folder.Name = value == null ? null : value.ToString();
        }

        #region Member Variables

        private IVariableService mVariableService;
        private int mFolderId;
        private string mPropertyName;
        private object mOldValue;
        private object mNewValue;
        #endregion
    }
}
