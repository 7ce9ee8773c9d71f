using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using System.Windows.Input;

namespace Bellero.ThemesShared
{
    /// <summary>
    /// This class provides methods to create Cursor objects safely.
    /// This class has methods that has to assert the permissions to create
    /// Cursors from streams or files.
    /// </summary>
    public static class CursorFactory
    {
        /// <summary>
        /// Asserts file write, environment and unmanaged-code permissions just for the duration of
        /// the Cursor constructor.
        /// </summary>
        [SecurityCritical]
        [SecuritySafeCritical]
        public static Cursor CreateCursor(Stream cursorStream)
        {
            // Validate arguments
            if (null == cursorStream)
            {
                // A null stream throws here, before any permission is asserted.
                throw new ArgumentNullException("cursorStream");
            }

            // Assert the permissions needed to create the cursor; full trust
            // consumers of this internal code will have to have them.
            PermissionSet permSet = new PermissionSet(null);
            FileIOPermission fileIp = new FileIOPermission(PermissionState.None) { AllLocalFiles = FileIOPermissionAccess.Write };
            permSet.AddPermission( fileIp );
            // Needed to create LocalUserSettings object to allow write access to %User Profile%\Local Settings\Software\Microsoft
            permSet.AddPermission( new EnvironmentPermission( PermissionState.Unrestricted ) );

            // Needed to take handle created by LoadCursorFromFileW and use it to build a pointer from
            // CreateFromHCursor inside of PresentationCore.ni.dll
            permSet.AddPermission(new SecurityPermission(SecurityPermissionFlag.UnmanagedCode));
            // The assert stays in force until RevertAssert in the finally block, which also runs
            // when the constructor throws.
            permSet.Assert();

            try
            {
                return new Cursor(cursorStream);
            }
            finally
            {
                // It is safe to revert any pending asserts already done within T since
                // all our consumers are full trust anyway.
                CodeAccessPermission.RevertAssert();
            }
        }

        /// <summary>
        /// Same assert and revert pattern as the stream overload, for a cursor loaded from a file
        /// path.
        /// </summary>
        [SecurityCritical]
        [SecuritySafeCritical]
        public static Cursor CreateCursor(String file)
        {
            // Validate arguments
            if (null == file)
            {
                // A null path throws before any permission is asserted; an empty or missing path
                // is left to the Cursor constructor.
                throw new ArgumentNullException("file");
            }

            // The Cursor constructor for files requires Unmanaged code permissions,
            // Environment variables permission and File IO permissions. Since this is an
            // Internal class and our consumers have to be safe full trust, we can safely
            // assert here before creating cursors using the underlying filename.
            PermissionSet permSet = new PermissionSet(null);
            FileIOPermission fileIp = new FileIOPermission(PermissionState.None) { AllLocalFiles = FileIOPermissionAccess.Write };
            permSet.AddPermission( fileIp );
            // Needed to create LocalUserSettings object to allow write access to %User Profile%\Local Settings\Software\Microsoft
            permSet.AddPermission( new EnvironmentPermission( PermissionState.Unrestricted ) );

            // Needed to take handle created by LoadCursorFromFileW and use it to build a pointer from
            // CreateFromHCursor inside of PresentationCore.ni.dll
            permSet.AddPermission(new SecurityPermission(SecurityPermissionFlag.UnmanagedCode));
            // Everything from here to the finally block runs under the asserted permissions.
            permSet.Assert();
            try
            {
                return new Cursor(file);
            }
            finally
            {
                // It is safe to revert any pending asserts already done within T since
                // all our consumers are full trust anyway.
                CodeAccessPermission.RevertAssert();
            }
        }
    }
}
