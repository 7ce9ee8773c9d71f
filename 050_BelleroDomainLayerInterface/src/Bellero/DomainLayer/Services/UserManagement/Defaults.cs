/*
 * Gathers the string and number constants for user management: setting keys, database and cache
 * file names, library file names, database table and column names, export text labels, and the
 * sizes of an export file's fixed fields. Nothing here runs, and every member is a compile-time
 * constant.
 */
namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// Because these are const, their values are copied into each assembly that uses them, so a
    /// changed value only takes effect in dependents that are rebuilt.
    /// </summary>
    public class Defaults
    {
        public const string AutoLogoutTime = "AutoLogoutTime";

        public const string Mode = "Mode";

        public const string EnablePasswordExpiration = "EnablePasswordExpiration";

        public const string PasswordExpirationPeriod = "PasswordExpirationPeriod";

        public const string EnableAutoLogout = "EnableAutoLogout";

        public const string ShowSecurityIcon = "ShowSecurityIcon";

        public const string AutoPopupDialog = "AutoPopupDialog";

        public const string EnableLockout = "EnableLockout";

        public const string LockoutNumber = "LockoutNumber";

        public const string UnlockTime = "UnlockTime";

        public const string SecurityFileName = "Security.db";

        public const string CacheSecurityFileName = "Security_temp.db";

        public const string PasswordManagement = "PasswordManagement";

        public const string PasswordComplexity = "PasswordComplexity";

        /// <summary>
        /// The stored key is "Level", not the member's own name.
        /// </summary>
        public const string SecurityLevel = "Level";

        public const string Description = "Description";

        public const string Enable = "Enable";

        /// <summary>
        /// UserName and GroupName both hold "Name", so comparing by value cannot tell them apart.
        /// </summary>
        public const string UserName = "Name";

        public const string UserGroup = "UserGroup";

        public const string AutoLogoutNavigationId = "AutoLogoutNavigationID";

        public const string UnlockLevel = "UnlockLevel";

        public const string Password = "Password";

        public const string GroupName = "Name";

        public const string CryptDll = "Crypt.dll";

        public const string CryptX64Dll = "Crypt_x64.dll";

        public const string DbVersion = "1.0.2";

        /// <summary>
        /// The column names here are lower snake case, except PasswordHashedDbName, which is
        /// written in Pascal case.
        /// </summary>
        public const string UserIdDbName = "user_id";

        public const string PasswordDbName = "password";

        public const string PasswordHashedDbName = "PasswordHashed";

        public const string SecurityLevelDbName = "security_level";

        public const string DbName = "name";

        public const string DescriptionDbName = "description";

        public const string LastUpdatedDbName = "last_update";

        public const string GroupIdDbName = "group_id";

        public const string BTUsersTableName = "BT_users";

        public const string DbInformationTableName = "db_information";

        public const string UsersTableName = "users";

        public const string UsersGroupTableName = "user_group";

        public const string GroupId = "GroupId";

        public const string UserId = "UserId";

        public const string SecuritySettings = "SecuritySettings";

        public const string LastUpdate = "LastUpdate";

        /// <summary>
        /// The export labels keep their trailing colon as part of the text.
        /// </summary>
        public const string ExportUserNumber = "Export User Number:";

        public const string ProjectName = "Project Name:";

        public const string ProductVersion = "Product Version:";

        public const string ExportDate = "Export Date/Time:";

        /// <summary>
        /// The value 4056474672 is larger than int.MaxValue (2147483647) but smaller than
        /// uint.MaxValue (4294967295), which is why this constant is unsigned.
        /// </summary>
        public const uint ExportFileSignature = 4056474672;

        public const int ExportFileHashLen = 32;

        public const int ExportFileReserved1 = 2;

        public const int ExportFileReserved2 = 80;

        public const int EncryptPasswordLen = 64;

        public const int HeaderSize = 128;
    }
}
