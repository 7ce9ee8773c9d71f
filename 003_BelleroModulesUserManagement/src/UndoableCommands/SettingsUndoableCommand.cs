/*
 * Records one change to a property of the user management service's Settings object so it can be
 * undone and redone. Redo writes the new value and undo writes the old one, both through the base
 * class UpdateProperty with the same false flag.
 */
namespace Bellero.Modules.UserManagement.UndoableCommands
{
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;

    public class SettingsUndoableCommand : ExtendedUndoableCommand
    {
        private object mNewValue;
        private object mOldValue;
        private string mPropertyName;
        private IUserManagementService mUserManagementService;

        public SettingsUndoableCommand(string propertyName, object oldValue, object newValue, IUserManagementService userManagementService, IScreenFocusManager manager = null) : base(manager)
        {
            this.mPropertyName = propertyName;
            this.mOldValue = oldValue;
            this.mNewValue = newValue;
            this.mUserManagementService = userManagementService;
        }

        protected override void ConcreteRedo()
        {
            // Settings is read from the service on each call rather than captured, so undo and
            // redo act on whatever Settings object the service holds at that moment.
            this.UpdateProperty(this.mUserManagementService.Settings, this.mPropertyName, this.mNewValue, false);
        }

        protected override void ConcreteUndo()
        {
            this.UpdateProperty(this.mUserManagementService.Settings, this.mPropertyName, this.mOldValue, false);
        }
    }
}
