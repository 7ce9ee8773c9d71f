/*
 * Reads the store's user settings and moves user groups and users between the project and a
 * password-locked security file. Export turns the groups and their users into XML ordered by their
 * Order values. It encrypts that XML with AES, under a key that CreateAes derives from the
 * password and a fresh random salt, and writes salt, IV and cipher one after the other. Import
 * reads that layout back, decrypts with the same derivation, and adds users whose names the
 * project lacks, together with any groups it does not yet have; groups go in before users. Wrong
 * passwords, damaged files and file write errors come back as result values rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Domain.Core.Common;

namespace Domain.Core.UserManagement
{
    /// <summary>The users, user groups and user settings of the open project.</summary>
    public class UserManagementService : StoreService, IUserManagementService
    {
        /// <summary>
        /// Bytes of salt at the start of the file, and also the length of the IV after it, so the
        /// cipher starts at 2 * SaltSize = 32.
        /// </summary>
        private const int SaltSize = 16;

        public UserManagementService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>
        /// The first UserSettings object of the store, or null when it holds none.
        /// </summary>
        public Task<UserSettings> GetUserSettingAsync(CancellationToken cancellationToken = default) => Task.FromResult(Select<UserSettings>(null).FirstOrDefault());

        /// <summary>
        /// The security file holds the groups and users as XML, encrypted (AES) with a key derived from the password and the
        /// file's salt. A group takes the place of the project's group of the same name; a user whose name the project
        /// already holds is left out.
        /// </summary>
        public async Task<UserImportResult> ImportAsync(UserImportParams importParams, CancellationToken cancellationToken = default)
        {
            importParams.ProgressReporter?.Report(ProgressEventArgs.CreateIndeterminate("IMPORTING_USERS"));
            var bytes = File.ReadAllBytes(importParams.FilePath);
            // The file is salt (16 bytes), IV (16 bytes), then cipher; a file of 32 bytes or fewer
            // has no cipher and is rejected before any decryption.
            if (bytes.Length <= 2 * SaltSize)
            {
                return new UserImportResult { Status = (int)UserImportResultStatus.InvalidFile };
            }

            XDocument document;
            try
            {
                // The key depends on the password and this file's salt, so only the password used
                // at export rebuilds it; the IV is read from bytes 16 to 31.
                using (var aes = CreateAes(importParams.Password, bytes.Take(SaltSize).ToArray()))
                {
                    aes.IV = bytes.Skip(SaltSize).Take(SaltSize).ToArray();
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        // Decrypts everything after byte 32 in one call; a wrong password usually
                        // breaks the padding check here and surfaces as CryptographicException.
                        var plain = decryptor.TransformFinalBlock(bytes, 2 * SaltSize, bytes.Length - 2 * SaltSize);
                        document = XDocument.Load(new MemoryStream(plain));
                    }
                }
            }
            catch (CryptographicException)
            {
                return new UserImportResult { Status = (int)UserImportResultStatus.AuthenticationFailed };
            }
            catch (System.Xml.XmlException)
            {
                // Bytes that decrypt but are not well-formed XML.
                return new UserImportResult { Status = (int)UserImportResultStatus.EncryptedFileCorrupted };
            }

            var groups = Select<UserGroup>(null);
            // HashSet.Add in the filter below returns false for a name seen before, so a user is
            // skipped when the project or an earlier entry of the file already has that name,
            // ignoring case.
            var userNames = new HashSet<string>(Select<User>(null).Select(u => u.Name), StringComparer.OrdinalIgnoreCase);
            var newGroups = new List<UserGroup>();
            var newUsers = new List<User>();
            foreach (var groupElement in document.Root.Elements("UserGroup"))
            {
                var name = (string)groupElement.Attribute("Name");
                // An existing group of the same name, ignoring case, is reused with its own level
                // and order, and the file's users join it.
                var group = groups.FirstOrDefault(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
                if (group == null)
                {
                    // A new group is ordered after all existing and earlier new groups: with 3
                    // groups in the project, the first new one gets 3, the next 4.
                    group = new UserGroup { UniqueId = Guid.NewGuid(), Name = name, Level = (int)groupElement.Attribute("Level"), Order = groups.Count + newGroups.Count };
                    newGroups.Add(group);
                }

                foreach (var userElement in groupElement.Elements("User").Where(u => userNames.Add((string)u.Attribute("Name"))))
                {
                    // Order counts the users this import has already put in the group, so new
                    // users of a group are numbered 0, 1, 2 in file order; the password and its
                    // hashed flag are taken over as stored.
                    newUsers.Add(new User
                    {
                        Name = (string)userElement.Attribute("Name"),
                        Password = (string)userElement.Attribute("Password"),
                        HasHashedPassword = (bool)userElement.Attribute("HasHashedPassword"),
                        GroupId = group.UniqueId,
                        GroupName = group.Name,
                        Order = newUsers.Count(u => u.GroupId == group.UniqueId),
                        LastUpdate = DateTime.Now
                    });
                }
            }

            // Groups are added first, so each new user's GroupId names a group already in the
            // store.
            await AddRangeAsync(newGroups, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            await AddRangeAsync(newUsers, new AddOperationOptions(), cancellationToken).ConfigureAwait(false);
            // ImportedCount counts users only, not new groups.
            return new UserImportResult { Status = (int)UserImportResultStatus.Successful, ImportedCount = newUsers.Count };
        }

        public Task<UserExportResult> ExportAsync(UserExportParams exportParams, ProgressReporter progressReporter)
        {
            progressReporter?.Report(ProgressEventArgs.CreateIndeterminate("EXPORTING_USERS"));
            var users = Select<User>(null);
            // XAttribute takes no null value, so null names and passwords are written as empty
            // strings.
            var document = new XElement("Security", Select<UserGroup>(null).OrderBy(g => g.Order).Select(g => new XElement("UserGroup",
                new XAttribute("Name", g.Name ?? string.Empty),
                new XAttribute("Level", g.Level),
                users.Where(u => u.GroupId == g.UniqueId).OrderBy(u => u.Order).Select(u => new XElement("User",
                    new XAttribute("Name", u.Name ?? string.Empty),
                    new XAttribute("Password", u.Password ?? string.Empty),
                    new XAttribute("HasHashedPassword", u.HasHashedPassword))))));
            try
            {
                // A new random salt on every export, so two exports with the same password give
                // different keys.
                var salt = new byte[SaltSize];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }

                using (var aes = CreateAes(exportParams.Password, salt))
                using (var encryptor = aes.CreateEncryptor())
                using (var file = File.Create(exportParams.FilePath))
                {
                    var plain = System.Text.Encoding.UTF8.GetBytes(document.ToString());
                    file.Write(salt, 0, salt.Length);
                    // Aes.Create gives the instance a random IV; it is written right after the
                    // salt, where import reads it back.
                    file.Write(aes.IV, 0, aes.IV.Length);
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    file.Write(cipher, 0, cipher.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // Only file creation and write errors become a result; the caller shows the
                // FILE_EXPORT_FAILED notification.
                return Task.FromResult(new UserExportResult { InformationKey = "FILE_EXPORT_FAILED" });
            }

            return Task.FromResult(new UserExportResult());
        }

        /// <summary>
        /// Turns the password into a 256-bit AES key by PBKDF2 (Rfc2898DeriveBytes, 10000
        /// iterations) over the given salt; a null password counts as empty, and the caller owns
        /// the returned Aes and sets or reads its IV.
        /// </summary>
        private static Aes CreateAes(SecureString password, byte[] salt)
        {
            // The secure string is copied to unmanaged memory because Rfc2898DeriveBytes takes a
            // plain string.
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(password ?? new SecureString());
            try
            {
                using (var derive = new Rfc2898DeriveBytes(Marshal.PtrToStringUni(pointer), salt, 10000))
                {
                    var aes = Aes.Create();
                    aes.Key = derive.GetBytes(32);
                    return aes;
                }
            }
            finally
            {
                // The unmanaged copy is zeroed and freed even when the derivation throws.
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }
}
