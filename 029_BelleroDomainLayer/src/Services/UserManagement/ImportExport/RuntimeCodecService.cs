/*
 * Encrypts, decrypts and checks hashes by loading an external crypto assembly from the IOManager
 * folder under the data path. It calls methods on that assembly's Crypt.Crypt type through
 * reflection. Each public call creates a new instance. Encrypt and Decrypt return a length, the
 * caller sizes a buffer from it, and Get then fills that buffer, so Get must run on the same
 * instance after the length call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.UserManagement.ImportExport
{
    [CoverageExclude]
    public class RuntimeCodecService : IRuntimeCodecService
    {
        public byte[] Decrypt(Byte[] data, string key)
        {
            var instance = CreateInstance();
            // A result of -1 means the decryption failed. If the method is not found, GetValue
            // returns null and Convert.ToInt32 turns that into 0, which gives an empty array.
            var decryptLenght = Convert.ToInt32(GetValue(instance, "Decrypt", new object[] { data, key }), CultureInfo.InvariantCulture);
            if (decryptLenght == -1)
                return null;

            var decryptedBytes = new Byte[decryptLenght];
            // Get copies the bytes held by the same instance into the buffer. A false result makes
            // Decrypt return null.
            bool get = Convert.ToBoolean(GetValue(instance, "Get", new object[] { decryptedBytes, decryptLenght }), CultureInfo.InvariantCulture);
            if (!get)
                return null;

            return decryptedBytes;
        }

        public byte[] Encrypt(byte[] allData, string key)
        {
            var instance = CreateInstance();
            // UpdateHashCode runs on the same instance before Encrypt, and its return value is
            // discarded.
            GetValue(instance, "UpdateHashCode", new object[] { allData, key });
            var encryptLenght = Convert.ToInt32(GetValue(instance, "Encrypt", new object[] { allData, key }), CultureInfo.InvariantCulture);
            if (encryptLenght < 0)
                return null;

            var encryptedBytes = new Byte[encryptLenght];
            // Unlike Decrypt, the result of Get is not checked here.
            GetValue(instance, "Get", new object[] { encryptedBytes, encryptLenght });

            return encryptedBytes;
        }

        public Boolean IsValidHash(Byte[] data, string key)
        {            
            return Convert.ToBoolean(GetValue(CreateInstance(), "CheckHashCode", new object[] { data, key }), CultureInfo.InvariantCulture);
        }

        private Object CreateInstance()
        {
            return Activator.CreateInstance(GetCryptType());
        }

        private Type GetCryptType()
        {
            return LoadAssembly().GetType("Crypt.Crypt");
        }

        private object GetValue(object instance, string methodName, Object[] args)
        {
            // The null-conditional operator makes a missing method yield null instead of throwing.
            return GetCryptType().GetMethod(methodName)?.Invoke(instance, args);
        }

        private Assembly LoadAssembly()
        {
            string cryptDllFolder = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "IOManager");
            Assembly cryptAss = null;

            // The x64 library is chosen only when both the process and the OS are 64-bit. A 32-bit
            // process on a 64-bit OS loads Crypt.dll.
            if (Environment.Is64BitProcess && Environment.Is64BitOperatingSystem)
                cryptAss = Assembly.LoadFrom(Path.Combine(cryptDllFolder, "Crypt_x64.dll"));
            else
                cryptAss = Assembly.LoadFrom(Path.Combine(cryptDllFolder, "Crypt.dll"));

            return cryptAss;
        }
    }
}
