namespace Bellero.Modules.UserManagement
{
    /// <summary>
    /// Contains localization keys for the module display texts
    /// </summary>
    public static class UserManagementLocalizationKeys
    {
        /// <summary>
        /// Gets the key for the text AddUserGroupLabel
        /// </summary>
        public static string AddUserGroupLabel
        {
            // The add-group label shares its key with UserGroupColumnHeader.
            get
            {
                return "DTG_USERGROUP_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text AddUserGroupsLabel
        /// </summary>
        public static string AddUserGroupsLabel
        {
            // The plural add-group label shares its key with UserGroups.
            get
            {
                return "DTG_USERGROUPS_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text AddUserGroupTooltip
        /// </summary>
        public static string AddUserGroupTooltip
        {
            get
            {
                return "BTN_ADDUSERGROUP_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text AddUserLabel
        /// </summary>
        public static string AddUserLabel
        {
            get
            {
                return "BTN_ADDUSER_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text ShowPasswordLabel
        /// </summary>
        public static string ShowPasswordLabel
        {
            get
            {
                return "BTN_SHOWPASSWORD_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text ImportLabel
        /// </summary>
        public static string ImportLabel
        {
            get
            {
                return "BTN_IMPORT_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text ExportLabel
        /// </summary>
        public static string ExportLabel
        {
            get
            {
                return "BTN_EXPORT_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text NameColumn header
        /// </summary>
        public static string NameColumnHeader
        {
            get
            {
                return "DTG_USERNAME_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text Description column header
        /// </summary>
        public static string DescriptionColumnHeader
        {
            get
            {
                return "DTG_DESCRIPTION_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text Password column header
        /// </summary>
        public static string PasswordColumnHeader
        {
            get
            {
                return "DTG_PASSWORD_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text Last Update column header
        /// </summary>
        public static string LastUpdateColumnHeader
        {
            get
            {
                return "DTG_LASTUPDATED_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text User Group column header
        /// </summary>
        public static string UserGroupColumnHeader
        {
            get
            {
                return "DTG_USERGROUP_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text User Group label
        /// </summary>
        public static string UserGroups
        {
            get
            {
                return "DTG_USERGROUPS_LABEL";
            }
        }

        /// <summary>
        /// Gets the key for the text Users label
        /// </summary>
        public static string UsersLabel
        {
            get
            {
                // The plural user description is read from the user group editor tab title key.
                return "TAB_USERGROUPEDITOR_TITLE";
            }
        }
    }
}
