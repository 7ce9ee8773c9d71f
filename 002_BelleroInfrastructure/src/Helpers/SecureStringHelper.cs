using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace Bellero.Infrastructure.Helpers
{
	public static class SecureStringHelper
	{

		/// <summary>
		/// This method is used to convert secure string to raw string.
		/// </summary>
		/// <param name="securePassword">Secure String. </param>
		/// <returns>representing raw string.</returns>
		public static string ConvertToUnsecureString(SecureString securePassword)
		{
			if (securePassword == null)
				return string.Empty;

			var unmanagedString = IntPtr.Zero;
			try
			{
				// The unmanaged copy is zeroed and freed in finally even when conversion throws.
				unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
				return Marshal.PtrToStringUni(unmanagedString);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
			}
		}

		/// <summary>
		/// This method is used to convert raw string into secure string.
		/// </summary>
		/// <param name="password">Raw String.</param>
		/// <returns>representing Secured String.</returns>
		public static SecureString ConvertToSecureString(string password)
		{
			// Characters go into a temporary instance that is disposed; the returned copy belongs
			// to the caller. A null password throws.
			using (var securePassword = new SecureString())
			{
				for (int i = 0; i < password.Length; i++)
				{
					securePassword.AppendChar(password[i]);
				}

				return securePassword.Copy();
			}
		}

		/// <summary>
		/// Tells whether given secure strings are equal.
		/// </summary>
		/// <param name="secureString1">first secure string to compare.</param>
		/// <param name="secureString2">second secure string that needs to be compared with first one.</param>		
		/// <returns>representing whether given secure strings are equal.</returns>
		public static bool IsEqual(SecureString secureString1, SecureString secureString2)
		{
			var secureString1BSTR = IntPtr.Zero;
			var secureString2BSTR = IntPtr.Zero;
			try
			{
				secureString1BSTR = Marshal.SecureStringToBSTR(secureString1);
				secureString2BSTR = Marshal.SecureStringToBSTR(secureString2);
				// The BSTR length prefix sits 4 bytes before the pointer and counts bytes, so the
				// loop compares raw UTF-16 bytes, e.g. 6 bytes for "abc".
				var length1 = Marshal.ReadInt32(secureString1BSTR, -4);
				var length2 = Marshal.ReadInt32(secureString2BSTR, -4);
				if (length1 == length2)
				{
					for (var x = 0; x < length1; ++x)
					{
						var b1 = Marshal.ReadByte(secureString1BSTR, x);
						var b2 = Marshal.ReadByte(secureString2BSTR, x);
						if (b1 != b2)
							return false;
					}
				}
				else
				{
					return false;
				}
				return true;
			}
			finally
			{
				// Both buffers are zeroed before release, even when the comparison returns early.
				if (secureString2BSTR != IntPtr.Zero)
					Marshal.ZeroFreeBSTR(secureString2BSTR);
				if (secureString1BSTR != IntPtr.Zero)
					Marshal.ZeroFreeBSTR(secureString1BSTR);
			}

		}

		/// <summary>
		/// Converts the secure string to IEnumerable byte
		/// </summary>
		/// <param name="secureString">secure string.</param>
		/// <returns>IEnumerable byte</returns>
		public static IEnumerable<byte> ToEnumerable(SecureString secureString)
		{
			var valuePtr = IntPtr.Zero;
			try
			{
				// The buffer is freed only when enumeration finishes or the enumerator is
				// disposed; a partially read sequence keeps it alive until then.
				valuePtr = Marshal.SecureStringToBSTR(secureString);
				var length1 = Marshal.ReadInt32(valuePtr, -4);
				for (var x = 0; x < length1; ++x)
				{
					yield return Marshal.ReadByte(valuePtr, x);
				}
			}
			finally
			{
				if (valuePtr != IntPtr.Zero)
					Marshal.ZeroFreeBSTR(valuePtr);
			}
		}

		/// <summary>
		/// Determines whether the specified string is null or an System.String.Empty string.
		/// </summary>
		/// <param name="value">The SecureString to test.</param>
		/// <returns>true if the value parameter is null or an empty string (""); otherwise, false.</returns>
		public static bool IsNullOrEmpty(SecureString value) => (value == null || value.Length == 0);
	}	
}
