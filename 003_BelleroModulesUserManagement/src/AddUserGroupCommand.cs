/*
 * Undoable command that adds UserGroup objects through the user management service, always
 * recorded as an Add action. It provides localized labels, the UserGroup object type and
 * navigation to the user group explorer, and it has no cleanup of its own.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.UserManagement;
using System.Collections.Generic;

namespace Bellero.Modules.UserManagement
{
    public class AddUserGroupCommand : AddPropertyObjectUndoCommandByBackup<UserGroup>
    {
        public AddUserGroupCommand(IUserManagementService userManagementService,IList<UserGroup> models, PropertyObjectBackupData backupData) : base(userManagementService, models, backupData, UndoableAction.Add)
        {
        }

        protected override string ModuleDescriptionSingular
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", UserManagementLocalizationKeys.AddUserGroupLabel);
            }
        }

        protected override string ModuleDescriptionPlural
        {
            get
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.UserManagement.Localization", UserManagementLocalizationKeys.AddUserGroupsLabel);
            }
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Only a view key is passed, so GetNavigationArgs selects no object and the explorer
            // opens without a selection.
            return UserManagementHelper.GetNavigationArgs("UserGroupExplorer");
        }

        protected override ObjectType ObjectType => ObjectType.UserGroup;

        protected override void InternalCleanUp()
        {
        }
    }
}
