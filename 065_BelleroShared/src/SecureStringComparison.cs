/*
 * Compares SecureString passwords by copying each into unmanaged memory and reading its UTF-16
 * code units in place, so no managed string ever holds their characters.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Bellero.Shared
{
    /// <summary>Checks of passwords held as <see cref="SecureString"/>s, without turning them into strings.</summary>
    public static class SecureStringComparison
    {
        public static bool IsNullOrEmpty(this SecureString value) => value == null || value.Length == 0;

        /// <summary>Whether both hold the same characters; a null one equals no other.</summary>
        public static bool IsEqual(this SecureString first, SecureString second)
        {
            // Different lengths decide the result without copying anything; two null values also
            // give false.
            if (first == null || second == null || first.Length != second.Length)
            {
                return false;
            }

            // Both pointers start at zero so the finally block frees only the buffers that were
            // actually allocated.
            var firstPointer = IntPtr.Zero;
            var secondPointer = IntPtr.Zero;
            try
            {
                firstPointer = Marshal.SecureStringToGlobalAllocUnicode(first);
                secondPointer = Marshal.SecureStringToGlobalAllocUnicode(second);
                for (var i = 0; i < first.Length; i++)
                {
                    // Each character is a two-byte UTF-16 unit, so character i starts at byte
                    // offset i * 2.
                    if (Marshal.ReadInt16(firstPointer, i * 2) != Marshal.ReadInt16(secondPointer, i * 2))
                    {
                        return false;
                    }
                }

                return true;
            }
            finally
            {
                if (firstPointer != IntPtr.Zero)
                {
                    // ZeroFree wipes the copied characters before freeing the buffer, on both the
                    // early and the normal return.
                    Marshal.ZeroFreeGlobalAllocUnicode(firstPointer);
                }

                if (secondPointer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(secondPointer);
                }
            }
        }
    }
}
