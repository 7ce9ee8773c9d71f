/*
 * Turns a SecureString into plain text. It either hashes the text to a lowercase hex digest
 * (SHA-256 or SHA-1) or returns the text itself. Each method copies the secure string into an
 * unmanaged BSTR and reads it back as a managed string. The BSTR is then zeroed and freed in a
 * finally block. Empty input returns string.Empty before any copy is made, and a caught
 * OutOfMemoryException returns HashCodeFail.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Bellero.Modules.Download.Helpers
{
    public static class SecurityHelper
    {
        /// <summary>
        /// Returned in place of a result when an OutOfMemoryException is caught; it differs from
        /// the empty string returned for empty input.
        /// </summary>
        internal const string HashCodeFail = "-";

        public static string HashSecureString(SecureString stringToHash)
        {
            if (stringToHash.Length == 0)
            {
                return string.Empty;
            }

            using (SHA256CryptoServiceProvider sha256 = new SHA256CryptoServiceProvider())
            {
                IntPtr bstr = IntPtr.Zero;
                try
                {
                    bstr = Marshal.SecureStringToBSTR(stringToHash);
                    // The text is UTF-8 encoded before hashing; SHA-256 yields 32 bytes, which
                    // SoapHexBinary writes as 64 hex characters that are then lower-cased.
                    return (new SoapHexBinary(sha256.ComputeHash(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(bstr))))).ToString().ToLower(CultureInfo.CurrentCulture);
                }
                catch (OutOfMemoryException)
                {
                    return HashCodeFail;
                }
                finally
                {
                    // bstr is still Zero if SecureStringToBSTR threw, so there is nothing to free
                    // then.
                    if (bstr != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(bstr);
                    }
                }
            }
        }

        public static string HashSecureStringOld(SecureString stringToHash)
        {
            if (stringToHash.Length == 0)
            {
                return string.Empty;
            }

            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                IntPtr bstr = IntPtr.Zero;
                try
                {
                    bstr = Marshal.SecureStringToBSTR(stringToHash);
                    // Same steps with SHA-1, which gives 20 bytes or 40 hex characters, so a
                    // digest from this method differs in length from one made by HashSecureString.
                    return (new SoapHexBinary(sha1.ComputeHash(Encoding.UTF8.GetBytes(Marshal.PtrToStringBSTR(bstr))))).ToString().ToLower(CultureInfo.CurrentCulture);
                }
                catch (OutOfMemoryException)
                {
                    return HashCodeFail;
                }
                finally
                {
                    if (bstr != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(bstr);
                    }
                }
            }
        }
        internal static string DecodeSecureString(SecureString stringToDecode)
        {
            if (stringToDecode.Length == 0)
            {
                return string.Empty;
            }

            IntPtr bstr = IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToBSTR(stringToDecode);
                // Only the BSTR copy is zeroed; the returned managed string still holds the plain
                // text.
                return Marshal.PtrToStringBSTR(bstr);
            }
            catch (OutOfMemoryException)
            {
                return HashCodeFail;
            }
            finally
            {
                if (bstr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(bstr);
                }
            }
        }
    }
}
