/*
 * Decides whether files that ship with the application can be trusted, in two separate ways. A
 * signature check first asks Windows, through WinVerifyTrust, whether the file's digital signature
 * is valid. Only then does it read the signer certificate and accept the file if the certificate's
 * simple name is in a set of names, which is extended once with the signer of the running
 * executable. A checksum check reads a lazily built map from file name to base64 SHA-256 hash,
 * taken from an XML file inside a cabinet in the application base directory, and compares it with
 * hashes computed from the files on disk. The map and the name set are static, so every caller,
 * including the shared Instance, sees the same data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Linq;
using Bellero.Logging.Services;
using Domain.Core.Common;

namespace Bellero.Main.Signature
{
    /// <summary>
    /// Signature validation services
    /// </summary>
    public class SignatureValidator : ISignatureValidator
    {
        /// <summary>
        /// Accepted certificate simple names, compared without regard to case. AddDefaultSignerName
        /// can add one more name at run time, before the first comparison.
        /// </summary>
        private static readonly HashSet<string?> ValidNames = new HashSet<string?>(new[] { "ZALLANEX ELECTRIC USA, INC.", "Zallanex Electric USA Inc.", "Fabrikam Steuerungstechnik AG" }, StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set before the lookup in AddDefaultSignerName runs, so the executable's signer is looked
        /// up at most once per process, even when that lookup fails.
        /// </summary>
        private static bool _isDefaultSignerNameAdded;
        /// <summary>
        /// Built on the first access to Value, with thread-safe publication, so parallel checksum
        /// checks share one map. If building fails, the factory returns null and Value keeps that
        /// null.
        /// </summary>
        private static Lazy<Dictionary<string, string?>> _hashValueMap = new Lazy<Dictionary<string, string?>>(GetHashValueMap, true);

        private SignatureValidator()
        {
        }

        ///<summary>
        /// Get file hash value from Checksum.CAB file.
        ///</summary>
        ///<returns>Return the file name and file hash value collection.</returns>
        private static Dictionary<string, string?>? GetHashValueMap()
        {
            // Any failure here is swallowed and ends as a null map: a missing cabinet, unreadable
            // XML, an entry without FileName or HashValue, or two entries with the same name
            // (ToDictionary throws on duplicate keys).
            try
            {
                if (_hashValueMap.IsValueCreated is false)
                {
                    // The cabinet is looked for only in the application base directory, not in the
                    // working directory.
                    var cabZipFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Checksum.cab");
                    if (File.Exists(cabZipFilePath) is false)
                        throw new FileNotFoundException("Checksum file is missing.");
                    using (var checksumReader = new ChecksumCabReader(cabZipFilePath))
                    {
                        // Checksum.xml inside the cabinet is expected to have a root whose
                        // Checksum children carry FileName and HashValue attributes.
                        XDocument xDocument = checksumReader.ReadChecksumCabFile("Checksum.xml");
                        if (xDocument.Root is null)
                            throw new FormatException("Invalid checksum file format.");
                        // Keys compare ignoring case, so an entry with FileName "App.dll" is found
                        // by a lookup for "app.dll".
                        return xDocument.Root
                            .Elements("Checksum")
                            .ToDictionary(e => e.Attribute("FileName")?.Value
                                ?? throw new FormatException("Invalid checksum file format."), e => e.Attribute("HashValue")?.Value
                                ?? throw new FormatException("Invalid checksum file format."), StringComparer.OrdinalIgnoreCase);
                    }
                }
            }
            catch (Exception)
            {
            }
            // A null result makes _hashValueMap.Value null for the rest of the process. Both
            // public VerifyChecksum methods then end in their catch blocks and return false.
            return null;
        }

        /// <summary>
        /// Instance entry point for the signature check; it gives the same result as
        /// CheckIsSignedToTest.
        /// </summary>
        public bool VerifySignature(string providedFilePath)
        {
            return CheckIsSignedImpl(providedFilePath);
        }

        public bool CheckIsSignedToTest(string filePath)
        {
            return CheckIsSignedImpl(filePath);
        }

        private static bool CheckIsSignedImpl(string filePath)
        {
            // An empty string counts as signed without touching the file system. Null reaches
            // Path.GetFullPath, which throws ArgumentNullException.
            if (filePath is "")
                return true;
            // A relative path resolves against the current working directory, unlike checksum
            // paths, which use the base directory.
            filePath = Path.GetFullPath(filePath);
            // A missing file throws instead of returning false.
            if (File.Exists(filePath) is false)
                throw new FileNotFoundException(filePath);
            // Any non-zero code, including UnknownError from a caught exception, fails the check
            // before the certificate is read.
            if ((uint)GetTrustResult(filePath) is not (uint)TrustResults.Success)
                return false;
            return CompareName(filePath);
        }

        /// <summary>
        /// Loads the signer certificate from the signed file. Any failure to read it, such as a
        /// file without one, yields false instead of throwing.
        /// </summary>
        private static bool CompareName(string filePath)
        {
            try
            {
                using (var x509Certificate = new X509Certificate2(filePath))
                {
                    return IsValidCN(x509Certificate);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsValidCN(X509Certificate2 x509Certificate)
        {
            // Adds the running executable's signer first, so files signed the same way as the host
            // are also accepted.
            AddDefaultSignerName();
            // Uses the trimmed simple name of the subject, not the full distinguished name, for
            // the comparison.
            string? subject = x509Certificate.GetNameInfo(X509NameType.SimpleName, false)?.Trim();
            return subject is not null && ValidNames.Contains(subject);
        }
        
        /// <summary>
        /// Adds the simple name from the certificate of the current process's main module. Any
        /// failure, including an unsigned executable, is ignored and leaves the name set as it was.
        /// </summary>
        private static void AddDefaultSignerName()
        {
            if (_isDefaultSignerNameAdded)
                return;
            _isDefaultSignerNameAdded = true;
            try
            {
                using (var currentProcess = Process.GetCurrentProcess())
                {
                    var processModuleName = currentProcess.MainModule?.FileName;
                    // Thrown only to reach the empty catch below, which skips adding a name.
                    if (processModuleName is null)
                        throw new NullReferenceException(nameof(processModuleName));
                    using (var x509Certificate = new X509Certificate2(processModuleName))
                    {
                        string? subject = x509Certificate.GetNameInfo(X509NameType.SimpleName, false)?.Trim();
                        if (subject is not null)
                            ValidNames.Add(subject);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///  Verify the files checksum values.
        /// </summary> 
        /// <returns>Return true|false.
        ///  true: When all files checksum value is succefully verified.
        ///  false: when any file checksum is failed or catch the exception.
        ///  </returns>
        public bool VerifyChecksum() => VerifyChecksumImpl();

        /// <summary>
        /// Checks every map entry in parallel. An empty map yields true. Any exception, including
        /// the one Parallel.ForEach throws for a null map, is logged and yields false.
        /// </summary>
        private static bool VerifyChecksumImpl()
        {
            var isVerified = true;
            try
            {
                // On a mismatch, Break stops the loop from starting later iterations. Iterations
                // already running still finish.
                Parallel.ForEach(_hashValueMap.Value, (hashFileMap, state) =>
                {
                    // The null-forgiving ! is there because map values are typed as nullable,
                    // although GetHashValueMap throws on a missing HashValue.
                    if (VerifyChecksum(hashFileMap.Key, hashFileMap.Value!) is false)
                    {
                        LogService.LogError($"Checksum not matching for {hashFileMap.Key}");
                        // Only ever set to false, so writes from several iterations all agree on
                        // the result.
                        isVerified = false;
                        state.Break();
                    }
                });

            }
            catch (Exception e)
            {
                LogService.LogError(e);
                return false;
            }
            return isVerified;
        }

        /// <summary>
        ///  Verify the files checksum values.
        /// </summary> 
        /// <returns>Return true|false.
        ///  true: When given file checksum value is succefully verified.
        ///  false: when  given file checksum is failed or catch the exception or the file is not listed in the checksum file.
        ///  </returns>
        public bool VerifyChecksum(string fileName)
        {
            // Returns true only when the name is listed and its hash matches. An unlisted name or
            // any exception, including a null map, returns false.
            try
            {
                var map = _hashValueMap.Value;
                if (map.TryGetValue(fileName, out var hash) && VerifyChecksum(fileName, hash))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Verify the checksum
        /// </summary>
        private static bool VerifyChecksum(string fileName, string hash)
        {
            // Names from the map resolve against the application base directory.
            var filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            // A listed file that is absent from disk counts as verified.
            if (File.Exists(filePath) is false)
                return true;
            using (var fileStream = System.IO.File.OpenRead(filePath))
            {
                // The stored hash must be the base64 text of the file's SHA-256 digest. It is
                // compared ordinally, because base64 letters are case significant.
                using (var hashAlgorithm = SHA256.Create())
                return hash.Equals(Convert.ToBase64String(hashAlgorithm.ComputeHash(fileStream)), StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Shared instance. It holds no state of its own, since all state is static.
        /// </summary>
        public static readonly SignatureValidator Instance = new SignatureValidator();

        /// <summary>
        /// Casts the native return code to TrustResults. An exception from the call, such as a
        /// failure to load or marshal, maps to UnknownError. Revocation skipping is passed as
        /// false, so the default provider flag is kept.
        /// </summary>
        public static TrustResults GetTrustResult(string filePath)
        {
            if (filePath is null)
                throw new ArgumentNullException(nameof(filePath));
            try
            {
                return (TrustResults)NativeMethods.WinVerifyTrust(filePath, false);
            }
            catch (Exception)
            {
                return TrustResults.UnknownError;
            }
        }

        /// <summary>
        /// Named return codes of WinVerifyTrust. Within this class, only Success is tested, by
        /// CheckIsSignedImpl; the others are for callers of GetTrustResult.
        /// </summary>
        public enum TrustResults : uint
        {
            Success = 0x00000000,
            UnknownError = 0x00000001,
            ProviderUnknown = 0x800B0001,
            ActionUnknown = 0x800B0002,
            SubjectFormUnknown = 0x800B0003,
            SubjectNotTrusted = 0x800B0004,
            FileNotSigned = 0x800B0100,
            SubjectExplicitlyDistrusted = 0x800B0111,
            SignatureOrFileCorrupt = 0x80096010,
            SubjectCertExpired = 0x800B0101,
            SubjectCertificateRevoked = 0x800B010C,
            UntrustedRoot = 0x800B0109

        }

        /// <summary>
        /// Builds the native structures that WinVerifyTrust expects and passes them by pointer.
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// Action identifier for the generic verify action; it is copied into unmanaged memory
            /// on each call.
            /// </summary>
            private static readonly Guid WintrustActionGenericVerifyV2 = new Guid(
                "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");

            [DllImport("wintrust.dll", EntryPoint = "WinVerifyTrust")]
            private static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);

            /// <summary>
            /// Allocates unmanaged buffers for the action GUID and the trust data, copies both in,
            /// and calls the native function with no parent window. The using declarations free the
            /// buffers only after the call returns.
            /// </summary>
            public static uint WinVerifyTrust(string fileName, bool skipRevokeCheck)
            {
                var wintrustActionGenericVerifyV2 = WintrustActionGenericVerifyV2;
                using var wintrustFileInfo = new WINTRUST_FILE_INFO(fileName, Guid.Empty);
                using var guidPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), AllocMethod.HGlobal);
                using var wvtDataPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))), AllocMethod.HGlobal);
                var winTrustData = new WINTRUST_DATA(wintrustFileInfo);

                if (skipRevokeCheck)
                {
                    // HashOnly replaces the default Safer flag instead of being combined with it.
                    winTrustData.dwProvFlags = TrustProviderFlags.HashOnly;
                }

                IntPtr ptr1 = guidPtr;
                IntPtr ptr2 = wvtDataPtr;
                Marshal.StructureToPtr(wintrustActionGenericVerifyV2, ptr1, true);
                Marshal.StructureToPtr(winTrustData, ptr2, true);

                return WinVerifyTrust(IntPtr.Zero, ptr1, ptr2);
            }

            /// <summary>
            /// Field order and types mirror the native structure and must not be rearranged, since
            /// the struct is copied into unmanaged memory field by field and cbStruct gives its
            /// size.
            /// </summary>
            private struct WINTRUST_DATA : IDisposable
            {
                public uint cbStruct;
                public IntPtr pPolicyCallbackData;
                public IntPtr pSIPCallbackData;
                public UiChoice dwUIChoice;
                public RevocationCheckFlags fdwRevocationChecks;
                public UnionChoice dwUnionChoice;
                public IntPtr pInfoStruct;
                public StateAction dwStateAction;
                public IntPtr hWVTStateData;
                private IntPtr pwszURLReference;
                public TrustProviderFlags dwProvFlags;
                public UIContext dwUIContext;

                /// <summary>
                /// Copies the file info into a new unmanaged block pointed to by pInfoStruct. It
                /// also sets no UI, no revocation checks, no kept state data and the Safer provider
                /// flag.
                /// </summary>
                public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo)
                {
                    this.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
                    this.pInfoStruct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                    Marshal.StructureToPtr(fileInfo, this.pInfoStruct, false);
                    this.dwUnionChoice = UnionChoice.File;
                    this.pPolicyCallbackData = IntPtr.Zero;
                    this.pSIPCallbackData = IntPtr.Zero;
                    this.dwUIChoice = UiChoice.NoUI;
                    this.fdwRevocationChecks = RevocationCheckFlags.None;
                    this.dwStateAction = StateAction.Ignore;
                    this.hWVTStateData = IntPtr.Zero;
                    this.pwszURLReference = IntPtr.Zero;
                    this.dwProvFlags = TrustProviderFlags.Safer;
                    this.dwUIContext = UIContext.Execute;
                }

                /// <summary>
                /// Releases the unmanaged copy of the file info that the constructor allocated.
                /// </summary>
                public void Dispose()
                {
                    if (dwUnionChoice == UnionChoice.File)
                    {
                        var structure = new WINTRUST_FILE_INFO();
                        Marshal.PtrToStructure(this.pInfoStruct, structure);
                        structure.Dispose();
                        Marshal.DestroyStructure(this.pInfoStruct, typeof(WINTRUST_FILE_INFO));
                    }
                    Marshal.FreeHGlobal(this.pInfoStruct);
                }
            }

            /// <summary>
            /// Native file-info layout. The path is marshalled as a platform string pointer, and
            /// hFile stays zero, so the file is identified by its path.
            /// </summary>
            private struct WINTRUST_FILE_INFO : IDisposable
            {
                public uint cbStruct;
                [MarshalAs(UnmanagedType.LPTStr)]
                public string pcwszFilePath;
                public IntPtr hFile;
                public IntPtr pgKnownSubject;

                public WINTRUST_FILE_INFO(string fileName, Guid subject)
                {
                    this.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
                    this.pcwszFilePath = fileName;
                    // A known subject GUID gets its own unmanaged block only when one is supplied.
                    // WinVerifyTrust passes Guid.Empty here, so the pointer stays zero.
                    if (subject != Guid.Empty)
                    {
                        this.pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                        Marshal.StructureToPtr(subject, this.pgKnownSubject, true);
                    }
                    else
                    {
                        this.pgKnownSubject = IntPtr.Zero;
                    }
                    this.hFile = IntPtr.Zero;
                }

                /// <summary>
                /// Frees the subject GUID block only if one was allocated.
                /// </summary>
                public void Dispose()
                {
                    if (pgKnownSubject != IntPtr.Zero)
                    {
                        Marshal.DestroyStructure(this.pgKnownSubject, typeof(Guid));
                        Marshal.FreeHGlobal(this.pgKnownSubject);
                    }
                }
            }

            /// <summary>
            /// Numbering starts at 1, and later members count up from there to match the native
            /// constants.
            /// </summary>
            private enum UnionChoice : int
            {
                File = 1,
                Catalog,
                Blob,
                Signer,
                Cert
            }
            private enum UiChoice : int
            {
                All = 1,
                NoUI,
                NoBad,
                NoGood
            }
            private enum RevocationCheckFlags : int
            {
                None = 0,
                WholeChain
            }

            private enum StateAction : int
            {
                Ignore = 0,
                Verify,
                Close,
                AutoCache,
                AutoCacheFlush
            }

            /// <summary>
            /// Bit flags with power-of-two values. The code above assigns a single flag at a time.
            /// </summary>
            private enum TrustProviderFlags : int
            {
                UseIE4Trust = 1,
                NoIE4Chain = 2,
                NoPolicyUsage = 4,
                RevocationCheckNone = 16,
                RevocationCheckEndCert = 32,
                RevocationCheckChain = 64,
                RecovationCheckChainExcludeRoot = 128,
                Safer = 256,
                HashOnly = 512,
                UseDefaultOSVerCheck = 1024,
                LifetimeSigning = 2048
            }

            private enum UIContext : int
            {
                Execute = 0,
                Install = 1
            }

            /// <summary>
            /// Owns one unmanaged block and frees it with the method it was allocated by, either on
            /// Dispose or from the finalizer. The implicit conversion lets it be passed wherever an
            /// IntPtr is expected.
            /// </summary>
            private sealed class UnmanagedPointer : IDisposable
            {
                private IntPtr m_ptr;
                private AllocMethod m_meth;

                internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
                {
                    m_meth = method;
                    m_ptr = ptr;
                }

                ~UnmanagedPointer()
                {
                    Dispose(false);
                }

                private void Dispose(bool disposing)
                {
                    if (m_ptr != IntPtr.Zero)
                    {
                        if (m_meth == AllocMethod.HGlobal)
                        {
                            Marshal.FreeHGlobal(m_ptr);
                        }
                        else if (m_meth == AllocMethod.CoTaskMem)
                        {
                            Marshal.FreeCoTaskMem(m_ptr);
                        }
                        // Zeroing the pointer after freeing makes a second Dispose, or the
                        // finalizer after Dispose, a no-op.
                        m_ptr = IntPtr.Zero;
                    }
                    if (disposing)
                    {
                        // Once the block is freed explicitly, the finalizer has nothing left to
                        // do, so it is suppressed.
                        GC.SuppressFinalize(this);
                    }
                }

                public void Dispose()
                {
                    Dispose(true);
                }

                public static implicit operator IntPtr(UnmanagedPointer ptr)
                {
                    return ptr.m_ptr;
                }
            }

            private enum AllocMethod
            {
                HGlobal,
                CoTaskMem
            };
        }
    }
}
