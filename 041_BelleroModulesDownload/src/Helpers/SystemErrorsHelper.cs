using Bellero.Modules.Download.Defines;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.Modules.Download.Helpers
{
    /// <summary>
    /// Maps device system error codes to message resource keys, with one table per brand.
    /// </summary>
    public static class SystemErrorsHelper
    {
        /// <summary>
        /// Members take consecutive values 0 to 22, and SYS00099 is pinned to 23. So a raw device
        /// code of 23 means SYS00099, not SYS00024. Adding a member before SYS00099 would shift or
        /// collide with it.
        /// </summary>
        internal enum SystemErrorsCodes
        {
            /// <summary>
            /// Target volume is write protected [2391]
            /// </summary>
            SYS00001 = 0,

            /// <summary>
            /// External storage is missing in target machine
            /// </summary>
            SYS00002,

            /// <summary>
            /// The backup file is corrupted [2391]
            /// </summary>
            SYS00003,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00004,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00005,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00006,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00007,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00008,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00009,

            /// <summary>
            /// The data size exceeds target space [2391]
            /// </summary>
            SYS00010,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00011,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00012,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00013,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00014,

            /// <summary>
            /// Unable to create the project file
            /// </summary>
            SYS00015,

            /// <summary>
            /// Communication error. Message not received
            /// </summary>
            SYS00016,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00017,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00018,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00019,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00020,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00021,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00022,

            /// <summary>
            /// Download failed
            /// </summary>
            SYS00023,

            /// <summary>
            /// Communication error. Message not sent [2391]
            /// </summary>
            SYS00099 = 23
        }

        /// <summary>
        /// Used only when the upper-cased brand equals PeltetroBrandName. It must list every enum
        /// member, because the lookup uses the indexer and a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<SystemErrorsCodes, string> systemErrorsMessagesPF = new Dictionary<SystemErrorsCodes, string>
        {
            { SystemErrorsCodes.SYS00001, "THE_TARGET_VOLUME_IS_WRITE_PROTECTED_23920"},
            { SystemErrorsCodes.SYS00002, "EXTERNAL_STORAGE_IS_MISSING_IN_THE_TARGET_MACHINE" },
            { SystemErrorsCodes.SYS00003, "THE_BACKUP_FILE_IS_CORRUPTED_23920" },
            { SystemErrorsCodes.SYS00004, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00005, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00006, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00007, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00008, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00009, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00010, "THE_DATA_SIZE_EXCEEDS_TARGET_SPACE_23920" },
            { SystemErrorsCodes.SYS00011, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00012, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00013, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00014, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00015, "UNABLE_TO_CREATE_THE_PROJECT_FILE_23920" },
            { SystemErrorsCodes.SYS00016, "COMMUNICATION_ERROR_MESSAGE_NOT_RECEIVED_23920" },
            { SystemErrorsCodes.SYS00017, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00018, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00019, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00020, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00021, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00022, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00023, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00099, "COMMUNICATION_ERROR_MESSAGE_NOT_SENT_23920" },
        };

        /// <summary>
        /// Used for every brand other than PeltetroBrandName. It also must hold every enum member.
        /// Today its keys and texts are the same as the PF table, so a message change meant for
        /// both brands has to be made in both tables.
        /// </summary>
        private static readonly Dictionary<SystemErrorsCodes, string> systemErrorsMessagesSE = new Dictionary<SystemErrorsCodes, string>
        {
            { SystemErrorsCodes.SYS00001, "THE_TARGET_VOLUME_IS_WRITE_PROTECTED_23920"},
            { SystemErrorsCodes.SYS00002, "EXTERNAL_STORAGE_IS_MISSING_IN_THE_TARGET_MACHINE" },
            { SystemErrorsCodes.SYS00003, "THE_BACKUP_FILE_IS_CORRUPTED_23920" },
            { SystemErrorsCodes.SYS00004, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00005, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00006, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00007, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00008, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00009, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00010, "THE_DATA_SIZE_EXCEEDS_TARGET_SPACE_23920" },
            { SystemErrorsCodes.SYS00011, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00012, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00013, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00014, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00015, "UNABLE_TO_CREATE_THE_PROJECT_FILE_23920" },
            { SystemErrorsCodes.SYS00016, "COMMUNICATION_ERROR_MESSAGE_NOT_RECEIVED_23920" },
            { SystemErrorsCodes.SYS00017, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00018, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00019, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00020, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00021, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00022, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00023, "DOWNLOAD_FAILED" },
            { SystemErrorsCodes.SYS00099, "COMMUNICATION_ERROR_MESSAGE_NOT_SENT_23920" },
        };


        private const string DownloadFailed = "DOWNLOAD_FAILED";

        /// <summary>
        /// An integer cast to SystemErrorsCodes outside 0 to 23 is not in either table and throws
        /// KeyNotFoundException. A null brand throws NullReferenceException.
        /// </summary>
        internal static string GetMessageIDforErrorCode(SystemErrorsCodes code, string brand)
        {
            // The brand is upper-cased with the invariant culture and then compared ordinally. So
            // it matches only if PeltetroBrandName is itself written in upper case.
            if (brand.ToUpper(CultureInfo.InvariantCulture) == ProjectConfiguration.PeltetroBrandName)
                return systemErrorsMessagesPF[code];

            return systemErrorsMessagesSE[code];
        }
    }
}
