/*
 * Converts between an IHeader and the fixed 128-byte block at the start of a decrypted runtime
 * file. CreateHeader reads the fields at fixed offsets. CreateUserData pairs that header with
 * everything after byte 128. GetHeaderBytes writes the same layout back for export.
 */
using System;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;

namespace Bellero.DomainLayer.Services.UserManagement.ImportExport
{
    public class RuntimeFileContentFactory : IRuntimeFileContentFactory
    {
        public IHeader CreateHeader(Byte[] data)
        {
            var header = new Header();

            // Layout: signature at 0 (4 bytes), hash at 4 (32), download level at 36 (4), password
            // management at 40 (1), strength at 41 (1), two skipped bytes at 42, minimum length at
            // 44 (2) and complex flag at 46 (2). BitConverter uses the machine's byte order.
            int step = 0;
            header.Signature = BitConverter.ToUInt32(data.Skip(step).Take(4).ToArray(), 0); step += 4;
            header.Hash = data.Skip(step).Take(32).ToArray(); step += 32;
            header.DownloadLevel = BitConverter.ToUInt32(data.Skip(step).Take(4).ToArray(), 0); step += 4;
            header.EnablePasswordManagement = data[step]; step += 1;
            header.EnablePasswordStrength = data[step]; step += 1;
            step += 2;
            header.PasswordMinLength = BitConverter.ToUInt16(data.Skip(step).Take(2).ToArray(), 0); step += 2;
            header.IsComplexPassword = BitConverter.ToUInt16(data.Skip(step).Take(2).ToArray(), 0);

            return header;
        }

        public IRuntimeFileContent CreateUserData(Byte[] decryptedBytes)
        {
            // Input shorter than 48 bytes makes CreateHeader throw, and input of 128 bytes or
            // fewer yields an empty Data array.
            return new RuntimeFileContent
            {
                IsError = false,
                Data = decryptedBytes.Skip(128).ToArray(),
                Header = CreateHeader(decryptedBytes),
            };
        }

        public byte[] GetHeaderBytes(IHeader header)
        {
            var data = new byte[128];
            uint step = 0;

            Array.Copy(BitConverter.GetBytes(header.Signature), data, 4); step += 4;

            // The hash is copied at its own length, but the offset always advances by 32, so the
            // fields that follow stay aligned only with a 32-byte hash.
            Array.Copy(header.Hash, 0, data, step, header.Hash.Length); step += 32;
            Array.Copy(BitConverter.GetBytes(header.DownloadLevel), 0, data, step, sizeof(uint)); step += sizeof(uint);
            // Copies only the first byte of the two-byte value, which is the low byte on
            // little-endian platforms.
            Array.Copy(BitConverter.GetBytes(System.Convert.ToInt16(header.EnablePasswordManagement)), 0, data, step, 1); step += 1;
            // The step of 3 covers this byte plus the two reserved bytes that CreateHeader skips.
            Array.Copy(BitConverter.GetBytes(System.Convert.ToInt16(header.EnablePasswordStrength)), 0, data, step, 1); step += 3;
            Array.Copy(BitConverter.GetBytes(header.PasswordMinLength), 0, data, step, sizeof(ushort)); step += sizeof(ushort);
            Array.Copy(BitConverter.GetBytes(header.IsComplexPassword), 0, data, step, sizeof(ushort));

            return data;
        }
    }
}
