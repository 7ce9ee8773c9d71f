namespace Bellero.Modules.Download
{
	using Bellero.Logging;
	using System;
	using System.Globalization;
	using System.Runtime.InteropServices;
	using System.Runtime.Remoting.Metadata.W3cXsd2001;
	using System.Security;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// This class defines a set of methods used to perform security operations (hashing, encode / decode etc.)
	/// </summary>
	public static class SecurityHelper
	{
		#region Properties

		/// <summary>
		/// This field is the representation of an error string in cases of hashing failed
		/// </summary>
		internal const string HashCodeFail = "-";

		#endregion Attributes

		#region Public methods

		/// <summary>
		/// Hash a secure string value for display purpose.
		/// </summary>
		/// <param name="stringToHash">The string to hash.</param>
		/// <returns> Returns the hashed string in SHA256. </returns>
		public static string HashSecureString(SecureString stringToHash)
		{
			// An empty input gives an empty string rather than the hash of no bytes, so an empty
			// value cannot be told apart from a null one by the result.
			if ((stringToHash != null) && (stringToHash.Length == 0))
			{
				return string.Empty;
			}

			// The provider is disposed on every path, including the early returns inside the using
			// block.
			using (var sha256 = new SHA256CryptoServiceProvider())
			{
				try
				{
					if (stringToHash != null)
					{
						// The hash is written as hex and lowered so equal inputs always give the
						// same text; for example, 32 hash bytes become 64 hex characters.
						return new SoapHexBinary(
								sha256.ComputeHash(
									Encoding.UTF8.GetBytes(ToClearText(stringToHash))))
							.ToString()
							.ToLower(CultureInfo.CurrentCulture);
					}
				}
				catch (OutOfMemoryException)
				{
					// "-" marks a failed hash and can never equal a real hex hash, so a caller
					// comparing results can detect the failure.
					return HashCodeFail;
				}

				// Reached only when the input is null, so a null value also gives an empty string.
				return string.Empty;
			}
		}

		/// <summary>
		/// Applies a SHA 1 Hash on the received string.
		/// </summary>
		/// <param name="stringToHash">string to hash.</param>
		/// <returns>hash of the input string.</returns>
		/// <exception cref="ArgumentNullException">Parameter stringToHash cannot be null.</exception>
		public static string HashSecureStringOld(SecureString stringToHash)
		{
			// Unlike the SHA-256 method, a null input is not treated as empty; it throws
			// ArgumentNullException inside the using block.
			if ((stringToHash != null) && (stringToHash.Length == 0))
			{
				return string.Empty;
			}

			using (var sha1 = new SHA1CryptoServiceProvider())
			{
				try
				{
					// SHA-1 gives 20 bytes, so the result is 40 lowercase hex characters, which
					// cannot match the 64-character SHA-256 result for the same input.
					return new SoapHexBinary(sha1.ComputeHash(Encoding.UTF8.GetBytes(ToClearText(stringToHash ?? throw new ArgumentNullException(nameof(stringToHash)))))).ToString().ToLower(CultureInfo.CurrentCulture);
				}
				catch (OutOfMemoryException)
				{
					return HashCodeFail;
				}
			}
		}

		/// <summary>
		/// Decode a secure string.
		/// </summary>
		/// <param name="stringToDecode">The secure string to decode.</param>
		/// <returns>
		/// Returns a non secure string with clear text.
		/// </returns>
		internal static string DecodeSecureString(SecureString stringToDecode)
		{
			// There is no null check, so a null argument throws NullReferenceException here.
			if (stringToDecode.Length == 0)
			{
				return string.Empty;
			}

			try
			{
				return ToClearText(stringToDecode);
			}
			catch (OutOfMemoryException)
			{
				// Callers cannot tell this failure marker from a decoded secret that is literally
				// "-".
				return HashCodeFail;
			}
		}

		private static string ToClearText(SecureString value)
		{
			IntPtr bstr = Marshal.SecureStringToBSTR(value);
			try
			{
				return Marshal.PtrToStringBSTR(bstr);
			}
			finally
			{
				Marshal.ZeroFreeBSTR(bstr);
			}
		}

		#endregion Public funcs
	}
}
