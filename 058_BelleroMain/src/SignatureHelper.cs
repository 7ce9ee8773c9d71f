/*
 * Checks the integrity of shipped binaries before launch. ValidateSignatures first verifies, in
 * parallel, the signature of each listed file present in the base directory. Only if all of these
 * pass does it ask the validator singleton to verify the checksum. It returns null on success, or
 * a localized error message otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Bellero.Core.Localization;
using Bellero.Logging.Services;
using Bellero.Main.Signature;
using Domain.Core.Common;

namespace Bellero.Main
{
    internal static class SignatureHelper
    {
        /// <summary>
        /// Paths are relative to the application base directory and may include subfolders.
        /// </summary>
        private static readonly IReadOnlyList<string> FileListToCheckSign = new[]
        {
            "Domain.Core.dll",
            "Domain.Core.Interfaces.dll",
            "Bellero.ScriptServices.dll",
            "LMBrick.dll",
            "SELMBrick.dll",
            "LMBrickX.dll",
            "Checksum.cab",
            @"TransferManagerInterface.dll",
            @"TransferCore\TransferCore.dll",
            @"TransferCoreDotNET.dll",
            @"TransferManager_x64.dll",
            @"TransferCoreDotNETInterface.dll",
            @"TransferCore\VjdTransferCore.dll",
            @"TransferCore\ftpclientlan.dll",
            @"TransferCore\ftpclientusbp.dll",
            @"TransferCore\TransferCore.dll",

        };

        /// <summary>
        /// A null result means success; the &amp;&amp; short-circuits, so VerifyChecksum runs only
        /// after every signature check has passed.
        /// </summary>
        public static string ValidateSignatures()
        {
            var signatureValidator = SignatureValidator.Instance;
            if (AreShippedFilesSigned(signatureValidator) &&
                AreFileChecksumVerified(signatureValidator))
            {
                return null;
            }

            return LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Main.Localization", "MSG_INVALID_SIGNATURE_APPLICATION_LAUNCH_EXIT");
        }

        /// <remarks>Shipped dll's and cab are tested in parallel
        /// - Stop the checks when a signature check failed.
        /// - Stop the checks when an exception is thrown.
        /// - Return the outocome of the check as a side effect
        /// </remarks>
        private static bool AreShippedFilesSigned(ISignatureValidator signatureValidator)
        {
            var isSigned = true;

            Parallel.ForEach(FileListToCheckSign, (dllName, state) =>
            {
                var fullFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName);

                if (!File.Exists(fullFilePath))
                {
                    // Absent files are skipped rather than counted as failures, so a missing file
                    // does not block launch.
                    return;
                }

                try
                {
                    if (!signatureValidator.VerifySignature(fullFilePath))
                    {
                        LogService.LogError("Signature check failed for : " + fullFilePath);
                        // isSigned is only ever set to false, so concurrent iterations cannot
                        // revert a failure; Break stops later items from starting, though earlier
                        // or already-running ones may still complete.
                        isSigned = false;
                        state.Break();
                    }
                }
                catch (Exception)
                {
                    // Any exception from the validator counts as unsigned instead of propagating.
                    isSigned = false;
                    state.Break();
                }
            });

            return isSigned;
        }

        private static bool AreFileChecksumVerified(ISignatureValidator signatureValidator)
        {
            return signatureValidator.VerifyChecksum();
        }
    }

}
