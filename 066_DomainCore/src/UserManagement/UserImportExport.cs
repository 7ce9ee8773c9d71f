using System;
using System.Security;
using Domain.Core.Common;

namespace Domain.Core.UserManagement
{
    /// <summary>The rule a user's password follows (<see cref="UserSettings.PasswordComplexity"/>).</summary>
    public enum PasswordComplexity
    {
        Simple = 0,
        Complex = 1
    }

    /// <summary>How an import of users from a security file ended.</summary>
    public enum UserImportResultStatus
    {
        Successful,
        AuthenticationFailed,
        EncryptedFileCorrupted,
        InvalidFile
    }

    /// <summary>What an import of users reads: the security file, its password and the store that takes the users.</summary>
    public class UserImportParams
    {
        public UserImportParams(string filePath, SecureString password, StoreInfo storeInfo, ProgressReporter progressReporter)
        {
            FilePath = filePath;
            Password = password;
            StoreInfo = storeInfo;
            ProgressReporter = progressReporter;
        }

        public string FilePath { get; }

        public SecureString Password { get; }

        public StoreInfo StoreInfo { get; }

        public ProgressReporter ProgressReporter { get; }
    }

    public class UserImportResult
    {
        /// <summary>A <see cref="UserImportResultStatus"/> value.</summary>
        public int Status { get; set; }

        /// <summary>How many users the import added.</summary>
        public int ImportedCount { get; set; }
    }

    /// <summary>What an export of users writes: the security file and the password that locks it.</summary>
    public class UserExportParams
    {
        public UserExportParams(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public SecureString Password { get; set; }
    }

    public class UserExportResult
    {
        public bool HasError => InformationKey != null;

        /// <summary>The localization key of the notification that tells what failed.</summary>
        public string InformationKey { get; set; }
    }
}
