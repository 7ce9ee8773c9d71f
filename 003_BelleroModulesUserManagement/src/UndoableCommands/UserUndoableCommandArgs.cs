/*
 * Carries everything UserUndoableCommand needs: the action, the service, the affected users, and
 * the property name with its old and new values. IsHashedPassword and Users stay settable after
 * construction.
 */
namespace Bellero.Modules.UserManagement.UndoableCommands
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.Infrastructure.Defines;

    public class UserUndoableCommandArgs
    {
        public UndoableAction Action { get; private set; }

        public bool IsHashedPassword { get; set; }

        public object NewValue { get; }

        public object OldValue { get; }

        public string PropertyName { get; }

        public IUserManagementService Service { get; private set; }

        /// <summary>
        /// Keys are the user ids the command looks up; the command exposes the distinct values as
        /// its Users property.
        /// </summary>
        public IDictionary<int, int> Users { get; set; }

        public string ViewModelPropertyName { get; internal set; }

        public UserUndoableCommandArgs(UndoableAction action, IUserManagementService variableService, IDictionary<int, int> users, string propertyName, object oldValue, object newValue)
        {
            this.Action = action;
            this.Service = variableService;
            this.Users = users;
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }
    }
}
