/*
 * ConvertToSecureString copies the text into a SecureString one character at a time, and
 * ConvertToUnSecureString reads it back through a temporary unmanaged buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Bellero.Shared.Extensions
{
    /// <summary>Moves passwords between plain strings and <see cref="SecureString"/>s; null stays null.</summary>
    public static class SecureStringExtensions
    {
        /// <summary>A read-only secure copy of <paramref name="value"/>; the caller disposes it.</summary>
        public static SecureString ConvertToSecureString(this string value)
        {
            if (value == null)
            {
                return null;
            }

            var secure = new SecureString();
            foreach (var c in value)
            {
                secure.AppendChar(c);
            }

            // After this call, any further change such as AppendChar throws
            // InvalidOperationException.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ConvertToUnSecureString(this SecureString value)
        {
            if (value == null)
            {
                return null;
            }

            var unmanaged = IntPtr.Zero;
            try
            {
                unmanaged = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(unmanaged);
            }
            finally
            {
                // The unmanaged copy is zeroed before it is freed, so the returned managed string
                // holds the only readable copy.
                Marshal.ZeroFreeGlobalAllocUnicode(unmanaged);
            }
        }
    }
}
