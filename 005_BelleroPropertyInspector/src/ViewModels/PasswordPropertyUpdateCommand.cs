/*
 * Undo command for a password edit that also restores the user's hashed-password flag alongside
 * the stored value. Redo applies the new flag and undo applies the old one, in each case before
 * the base command reapplies the matching value. Both steps cast the stored object to IUser when
 * it is not null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.ViewModels
{
    public class PasswordPropertyUpdateCommand : CommonUpdatePropertyCommand
    {
        /// <summary>
        /// Flag state after the edit; the password view model passes false here because typed text
        /// is stored as plain text.
        /// </summary>
        public bool newHashValue;
        public bool oldHashValue;
        private IPropertyObject propertyObj;

        public PasswordPropertyUpdateCommand(IPropertyObject obj, IProperty target, IPropertyValue oldValue, IPropertyValue newValue, IScreenFocusManager manager, bool oldHashValue, bool newHashValue)
            : base(
                obj, target, target.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue),
                manager)
        {
            this.propertyObj = obj;
            this.oldHashValue = oldHashValue;
            this.newHashValue = newHashValue;
        }

        protected override void ConcreteRedo()
        {
            if(this.propertyObj != null)
            {
                ((Bellero.DomainLayer.Interface.Models.UserManagement.IUser)this.propertyObj).IsHashedPassword = this.newHashValue;
            }
            base.ConcreteRedo();
            
        }

        protected override void ConcreteUndo()
        {
            if (this.propertyObj != null)
            {
                ((Bellero.DomainLayer.Interface.Models.UserManagement.IUser)this.propertyObj).IsHashedPassword = this.oldHashValue;
            }
            base.ConcreteUndo();
        }
    }
}
