namespace Bellero.Modules.UserManagement
{
    /// <summary>
    /// Which kind of user-management object an explorer item or a property-inspector view stands for.
    /// </summary>
    public enum UserGroupConditionType
    {
        NONE,
        All,
        USER,
        Users,
        UserGroup,
        Group,
        UserGroupItem,
        GeneralUserGroupItem,
        UserGroupsUsers,
        OnlyUserGroup,
        OnlyGroupUserSettings,
        SETTING,
        Settings,
        UserManagementSettingItem
    }
}
