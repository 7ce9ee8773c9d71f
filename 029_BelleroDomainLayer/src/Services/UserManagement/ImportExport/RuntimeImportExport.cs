/*
 * Exports a user database by prefixing it with a header block and encrypting the whole buffer.
 * Import decrypts the input, checks the header signature and writes the payload to a temporary
 * SQLite file under CachePath. It then reads groups and users back from that file. The repository
 * properties build new instances against the temporary file on every access, so CachePath must be
 * set before Import. Import returns the group-to-users map together with two flags taken from the
 * header.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;
using Bellero.DomainLayer.Services.UserManagement.Repository;
using System.IO;
using Bellero.DomainLayer.Helpers;

namespace Bellero.DomainLayer.Services.UserManagement.ImportExport
{
    public class RuntimeImportExport : IRuntimeImportExport
    {
        private readonly IUserManagementFactory _factor;
        private readonly IRuntimeCodecService _runtimeCodecService;
        private readonly IRuntimeFileContentFactory _runtimeFileContentFactory;
        public string CachePath { get; set; }
        /// <summary>
        /// A null CachePath makes Path.Combine throw, so every use of the repositories depends on
        /// it.
        /// </summary>
        string FileName { get { return Path.Combine(CachePath, "Security_temp.db"); } }
        IRepository<IUserGroup> UserGroupRepository { get { return new UserGroupRepository(new SQLiteConnector(), FileName, _factor); } }
        IUserRepository UserRepository { get { return new RuntimeUserRepository(new SQLiteConnector(), FileName, _factor); } }

        public RuntimeImportExport(IRuntimeFileContentFactory runtimeFileContentFactory, IRuntimeCodecService runtimeCodecService, IUserManagementDbConnector userManagementDbConnector, IUserManagementFactory factor)
        {
            _runtimeFileContentFactory = runtimeFileContentFactory;
            _runtimeCodecService = runtimeCodecService;
            _factor = factor;
        }

        /// <summary>
        /// The output is the 128-byte header followed by the database bytes, all encrypted
        /// together. It is null when the codec reports a negative length.
        /// </summary>
        public byte[] Export(string key, byte[] dbData, IHeader header)
        {
            var headerData = _runtimeFileContentFactory.GetHeaderBytes(header);
            var all = new byte[headerData.Length + dbData.Length];
            Array.Copy(headerData, 0, all, 0, headerData.Length);
            Array.Copy(dbData, 0, all, headerData.Length, dbData.Length);
            var encrypted = _runtimeCodecService.Encrypt(all, key);
            return encrypted;
        }

        /// <summary>
        /// Item2 is true when EnablePasswordManagement is nonzero, and Item3 is true when
        /// IsComplexPassword is nonzero.
        /// </summary>
        public Tuple<Dictionary<IUserGroup, List<IUser>>, bool, bool> Import(byte[] bytes, string key)
        {
            var dict = new Dictionary<IUserGroup, List<IUser>>();

            IHeader header = null;

            if (CreateTempDb(bytes, key, out header))
            {
                var groupIdRels = new Dictionary<int, IUserGroup>();
                foreach (var userGroup in UserGroupRepository.GetAll())
                {
                    // If two groups share a GroupId, the first one seen keeps the id mapping.
                    // Users of that id are filed under that first group.
                    if (!dict.ContainsKey(userGroup))
                    {
                        dict.Add(userGroup, new List<IUser>());
                    }

                    if (!groupIdRels.ContainsKey(userGroup.GroupId))
                    {
                        groupIdRels.Add(userGroup.GroupId, userGroup);
                    }
                }

                foreach (var user in UserRepository.GetAll())
                {
                    // Users whose GroupId matches no group are dropped.
                    if (groupIdRels.ContainsKey(user.GroupId))
                    {
                        dict[groupIdRels[user.GroupId]].Add(user);
                    }
                }
            }

            // The header is null only when decryption failed. On a signature mismatch the header
            // is set but the map stays empty, so the flags still come from that header.
            if (header == null)
                return Tuple.Create(dict, false, false);

            var tuple = Tuple.Create(dict, Convert.ToBoolean(header.EnablePasswordManagement), Convert.ToBoolean(header.IsComplexPassword));


            return tuple;
        }

        private bool CreateTempDb(byte[] bytes, string key, out IHeader header)
        {
            // Removing the previous file first means a failed attempt leaves no temporary database
            // behind.
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }

            byte[] decryptedBytes = _runtimeCodecService.Decrypt(bytes, key);
            if (decryptedBytes == null)
            {
                header = null;
                return false;
            }

            var data = _runtimeFileContentFactory.CreateUserData(decryptedBytes);
            header = data.Header;

            if (data.IsError)
            {
                return false;
            }

            // A decrypted block without the expected signature is rejected before anything is
            // written to disk.
            if (data.Header.Signature != 4056474672u)
            {
                return false;
            }



            File.WriteAllBytes(FileName, data.Data);

            return true;
        }

        /// <summary>
        /// Checks run in order: an empty input gives InvalidFile, a failed decryption gives
        /// InvalidKey, and a failed hash check on the decrypted bytes gives InvalidImport.
        /// </summary>
        public EncryptionErrorType IsValid(string key, byte[] dbData)
        {
            if (dbData.Length == 0)
                return EncryptionErrorType.InvalidFile;

            byte[] decryptedBytes = _runtimeCodecService.Decrypt(dbData, key);

            if (decryptedBytes == null)
                return EncryptionErrorType.InvalidKey;

            if (!_runtimeCodecService.IsValidHash(decryptedBytes, key))
                return EncryptionErrorType.InvalidImport;

            return EncryptionErrorType.None;
        }
    }
}
