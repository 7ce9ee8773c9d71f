/*
 * Undoable command that adds User objects, built on the backup-based add command base it extends.
 * It supplies the localized singular and plural labels, the User object type and a navigation
 * target. After the action, the user group editor opens with the parent group selected.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.UserManagement;
using System;
using System.Collections.Generic;

namespace Bellero.Modules.UserManagement
{
    internal class AddUserCommand : AddPropertyObjectUndoCommandByBackup<User>
    {
        private readonly Guid? _parentId;

        public AddUserCommand(IServiceBase serviceBase, IList<User> models, Guid? parentId, PropertyObjectBackupData backupData, UndoableAction actionType = UndoableAction.Add) : base(serviceBase, models, backupData, actionType)
        {
            _parentId = parentId;
        }

        protected override string ModuleDescriptionSingular
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", UserManagementLocalizationKeys.AddUserLabel);
            }
        }

        protected override string ModuleDescriptionPlural
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", UserManagementLocalizationKeys.UsersLabel);
            }
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The parent id is passed as the id to select. A null parent therefore yields
            // navigation with nothing selected, while a set parent id selects that UserGroup with
            // no parent ids of its own.
            return UserManagementHelper.GetNavigationArgs("UserGroupEditor", ObjectType.UserGroup, _parentId);
        }

        protected override ObjectType ObjectType => ObjectType.User;

        protected override void InternalCleanUp()
        {
        }
    }
}
