/*
 * Encrypts and decrypts streams with AES and signs them with HMAC-SHA512. Both keys come from the
 * password through PBKDF2 (Rfc2898DeriveBytes). Encrypt returns the salt and IV it used, and
 * Decrypt needs those same values in the EncryptionInfo it gets. The signature is taken over the
 * ciphertext, with the encryption IV mixed in, so GenerateSignature and ValidateSignature both
 * need the EncryptionInfo from Encrypt.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using Bellero.DomainLayer.Interface.Services.PackageService;
using Bellero.Infrastructure.Helpers;

namespace Bellero.DomainLayer.Services.PackageService
{
	public class CryptoService : ICryptoService
	{
		/// <summary>
		/// Fills the buffer from a cryptographic random generator.
		/// </summary>
		private byte[] CreateSalt(int byteLength)
		{
			byte[] data = new byte[byteLength];
			using (var rng = new RNGCryptoServiceProvider())
			{
				rng.GetBytes(data);
			}
			return data;
		}

		/// <summary>
		/// Disposing the read-mode CryptoStream also disposes inputStream. A wrong key or IV makes
		/// the copy fail or produce garbage.
		/// </summary>
		public void Decrypt(Stream inputStream, Stream outputStream, EncryptionInfo encryptionInfo, SecureString password)
		{
			var key = DerivePassword(password, Convert.FromBase64String(encryptionInfo.Salt), encryptionInfo.BlockSize, encryptionInfo.SpinCount);
			using (var aes = Aes.Create())
			{
				var iv = Convert.FromBase64String(encryptionInfo.IV);
				if (aes == null)
				{
					throw new InvalidOperationException("Aes object is not created");
				}
				using (var decryptor = aes.CreateDecryptor(key, iv))
				using (CryptoStream csEncrypt = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read))
				{
					csEncrypt.CopyTo(outputStream);
				}
			}
		}

		public EncryptionInfo Encrypt(Stream inputStream, Stream outputStream, SecureString password)
		{

			var encryptionInfo = new EncryptionInfo();

			// The salt length comes from KeySize and the derived key length from BlockSize, and
			// Decrypt uses the same fields to derive a matching key.
			var salt = CreateSalt(encryptionInfo.KeySize);
			encryptionInfo.Salt = Convert.ToBase64String(salt);
			var key = DerivePassword(password, salt, encryptionInfo.BlockSize, encryptionInfo.SpinCount);
			using (var aes = Aes.Create())
			{
				if (aes == null)
				{
					throw new InvalidOperationException("Aes object is not created");
				}
				// Aes.Create supplies a random IV. It is stored in base64 so Decrypt and the
				// signature can use it again.
				var iv = aes.IV;
				encryptionInfo.IV = Convert.ToBase64String(aes.IV);
				using (var encryptor = aes.CreateEncryptor(key, iv))
				using (CryptoStream csEncrypt = new CryptoStream(outputStream, encryptor, CryptoStreamMode.Write))
				{
					// Requires a seekable input, so a stream that was just written can be
					// encrypted from its start. Disposing csEncrypt writes the final padded block
					// and disposes outputStream.
					inputStream.Position = 0;
					inputStream.CopyTo(csEncrypt);
				}
			}
			return encryptionInfo;
		}

		public SignatureInfo GenerateSignature(Stream inputStream, EncryptionInfo encryptionInfo, SecureString password)
		{
			var signatureInfo = new SignatureInfo();
			using (var hmacsha512 = new HMACSHA512())
			{
				var saltBytes = CreateSalt(signatureInfo.SaltSize);
				// Uses a fresh random salt, separate from the encryption salt, and KeySize / 8
				// bytes of key, so a KeySize given in bits becomes bytes.
				var derived = DerivePassword(password, saltBytes, signatureInfo.KeySize / 8, signatureInfo.SpinCount);
				hmacsha512.Key = derived;
				signatureInfo.Salt = Convert.ToBase64String(saltBytes);
				var blockBytes = new byte[] { 0, 1 };

				var signature = ComputeHash(hmacsha512, inputStream, blockBytes, Convert.FromBase64String(encryptionInfo.IV));
				signatureInfo.Signature = Convert.ToBase64String(signature);
			}
			return signatureInfo;
		}

		public bool ValidateSignature(Stream inputStream, SecureString password, EncryptionInfo encryptionInfo, SignatureInfo signatureInfo)
		{
			byte[] signature;
			using (var hmacsha512 = new HMACSHA512())
			{
				var derived = DerivePassword(password, Convert.FromBase64String(signatureInfo.Salt), signatureInfo.KeySize / 8, signatureInfo.SpinCount);
				hmacsha512.Key = derived;
				var blockBytes = new byte[] { 0, 1 };
				signature = ComputeHash(hmacsha512, inputStream, blockBytes, Convert.FromBase64String(encryptionInfo.IV));
			}
			return CryptoGraphicEquals(signature, Convert.FromBase64String(signatureInfo.Signature));
		}

		/// <summary>
		/// Computes HMAC(key, HMAC(key, stream) || each extra block in order). After ComputeHash
		/// the HMAC object is reset, so the TransformBlock calls start a second pass with the same
		/// key. The extra blocks here are the bytes 00 01 followed by the IV.
		/// </summary>
		private byte[] ComputeHash(HMAC hmac, Stream inputStream, params byte[][] additionalBytes)
		{
			var encryptedDataHash = hmac.ComputeHash(inputStream);
			hmac.TransformBlock(encryptedDataHash, 0, encryptedDataHash.Length, null, 0);
			foreach (var item in additionalBytes)
			{
				hmac.TransformBlock(item, 0, item.Length, null, 0);
			}
			hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
			return hmac.Hash;
		}

		/// <summary>
		/// Checks every byte with no early exit, so the time taken does not depend on where the
		/// arrays first differ. Any nonzero byte difference leaves diffBitCount nonzero.
		/// </summary>
		private bool CryptoGraphicEquals(byte[] data1, byte[] data2)
		{
			int diffBitCount = 0;

			if (data1.Length != data2.Length)
			{
				return false;
			}
			for (int i = 0; i < data1.Length; i++)
			{
				diffBitCount |= data1[i] - data2[i];
			}
			return (0 == diffBitCount);
		}

		private byte[] DerivePassword(SecureString password, byte[] salt, int keySize, int spinCount)
		{
			// The password contents are copied into an array and given to PBKDF2 along with the
			// salt and iteration count.
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(SecureStringHelper.ToEnumerable(password).ToArray(), salt, spinCount))
			{
				return derive.GetBytes(keySize);
			}
		}
	}
}
