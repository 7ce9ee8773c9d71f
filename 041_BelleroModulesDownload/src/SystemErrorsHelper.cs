/*
 * Turns a system error code into a message identifier, using one of two lookup tables chosen by
 * brand. GetMessageIDforErrorCode picks the table from the brand string and then indexes it by
 * code. The two tables hold the same 24 entries. Most codes share the generic DownloadFailed
 * identifier, and only a few have a specific message.
 */
namespace Bellero.Modules.Download
{
	using System.Collections.Generic;
	using System.Globalization;

	/// <summary>
	/// Maps system error codes to message identifiers per brand.
	/// </summary>
	public static class SystemErrorsHelper
	{
		#region [Attributes]

		/// <summary>
		/// Members take implicit values in declaration order, so SYS00001 is 0 and SYS00023 is 22.
		/// The numeric value therefore does not match the digits in the name: SYS00099 is 23, not
		/// 99.
		/// </summary>
		internal enum SystemErrorsCodes
		{
			SYS00001,
			SYS00002,
			SYS00003,
			SYS00004,
			SYS00005,
			SYS00006,
			SYS00007,
			SYS00008,
			SYS00009,
			SYS00010,
			SYS00011,
			SYS00012,
			SYS00013,
			SYS00014,
			SYS00015,
			SYS00016,
			SYS00017,
			SYS00018,
			SYS00019,
			SYS00020,
			SYS00021,
			SYS00022,
			SYS00023,
			/// <summary>
			/// A new member must also get an entry in both tables, or looking it up throws
			/// KeyNotFoundException.
			/// </summary>
			SYS00099
		}

		/// <summary>
		/// Represents the download failed message id
		/// </summary>
		private const string DownloadFailed = "DOWNLOAD_FAILED";

		/// <summary>
		/// This table is used only when the upper-cased brand equals PELTETRO. Each declared enum
		/// member has an entry, so lookups of defined codes succeed.
		/// </summary>
		private static readonly Dictionary<SystemErrorsCodes, string> SystemErrorsMessagesPf =
			new Dictionary<SystemErrorsCodes, string>
			{
				{ SystemErrorsCodes.SYS00001, "THE_TARGET_VOLUME_IS_WRITE_PROTECTED_23920" },
				{ SystemErrorsCodes.SYS00002, "EXTERNAL_STORAGE_IS_MISSING_IN_THE_TARGET_MACHINE" },
				{ SystemErrorsCodes.SYS00003, "THE_BACKUP_FILE_IS_CORRUPTED_23920" },
				{ SystemErrorsCodes.SYS00004, DownloadFailed },
				{ SystemErrorsCodes.SYS00005, DownloadFailed },
				{ SystemErrorsCodes.SYS00006, DownloadFailed },
				{ SystemErrorsCodes.SYS00007, DownloadFailed },
				{ SystemErrorsCodes.SYS00008, DownloadFailed },
				{ SystemErrorsCodes.SYS00009, DownloadFailed },
				{ SystemErrorsCodes.SYS00010, "THE_DATA_SIZE_EXCEEDS_TARGET_SPACE_23920" },
				{ SystemErrorsCodes.SYS00011, DownloadFailed },
				{ SystemErrorsCodes.SYS00012, DownloadFailed },
				{ SystemErrorsCodes.SYS00013, DownloadFailed },
				{ SystemErrorsCodes.SYS00014, DownloadFailed },
				{ SystemErrorsCodes.SYS00015, "UNABLE_TO_CREATE_THE_PROJECT_FILE_23920" },
				{ SystemErrorsCodes.SYS00016, "COMMUNICATION_ERROR_MESSAGE_NOT_RECEIVED_23920" },
				{ SystemErrorsCodes.SYS00017, DownloadFailed },
				{ SystemErrorsCodes.SYS00018, DownloadFailed },
				{ SystemErrorsCodes.SYS00019, DownloadFailed },
				{ SystemErrorsCodes.SYS00020, DownloadFailed },
				{ SystemErrorsCodes.SYS00021, DownloadFailed },
				{ SystemErrorsCodes.SYS00022, DownloadFailed },
				{ SystemErrorsCodes.SYS00023, DownloadFailed },
				{ SystemErrorsCodes.SYS00099, "COMMUNICATION_ERROR_MESSAGE_NOT_SENT_23920" }
			};

		/// <summary>
		/// This table is used for every brand other than PELTETRO. Its entries match the first
		/// table one for one, so a message change meant for all brands has to be made in both.
		/// </summary>
		private static readonly Dictionary<SystemErrorsCodes, string> SystemErrorsMessagesSe =
			new Dictionary<SystemErrorsCodes, string>
			{
				{ SystemErrorsCodes.SYS00001, "THE_TARGET_VOLUME_IS_WRITE_PROTECTED_23920" },
				{ SystemErrorsCodes.SYS00002, "EXTERNAL_STORAGE_IS_MISSING_IN_THE_TARGET_MACHINE" },
				{ SystemErrorsCodes.SYS00003, "THE_BACKUP_FILE_IS_CORRUPTED_23920" },
				{ SystemErrorsCodes.SYS00004, DownloadFailed },
				{ SystemErrorsCodes.SYS00005, DownloadFailed },
				{ SystemErrorsCodes.SYS00006, DownloadFailed },
				{ SystemErrorsCodes.SYS00007, DownloadFailed },
				{ SystemErrorsCodes.SYS00008, DownloadFailed },
				{ SystemErrorsCodes.SYS00009, DownloadFailed },
				{ SystemErrorsCodes.SYS00010, "THE_DATA_SIZE_EXCEEDS_TARGET_SPACE_23920" },
				{ SystemErrorsCodes.SYS00011, DownloadFailed },
				{ SystemErrorsCodes.SYS00012, DownloadFailed },
				{ SystemErrorsCodes.SYS00013, DownloadFailed },
				{ SystemErrorsCodes.SYS00014, DownloadFailed },
				{ SystemErrorsCodes.SYS00015, "UNABLE_TO_CREATE_THE_PROJECT_FILE_23920" },
				{ SystemErrorsCodes.SYS00016, "COMMUNICATION_ERROR_MESSAGE_NOT_RECEIVED_23920" },
				{ SystemErrorsCodes.SYS00017, DownloadFailed },
				{ SystemErrorsCodes.SYS00018, DownloadFailed },
				{ SystemErrorsCodes.SYS00019, DownloadFailed },
				{ SystemErrorsCodes.SYS00020, DownloadFailed },
				{ SystemErrorsCodes.SYS00021, DownloadFailed },
				{ SystemErrorsCodes.SYS00022, DownloadFailed },
				{ SystemErrorsCodes.SYS00023, DownloadFailed },
				{ SystemErrorsCodes.SYS00099, "COMMUNICATION_ERROR_MESSAGE_NOT_SENT_23920" }
			};

		#endregion [Attributes]

		#region [Methods]

		/// <summary>
		/// For example, SYS00010 with brand "Peltetro" becomes "PELTETRO", selects the first table
		/// and returns THE_DATA_SIZE_EXCEEDS_TARGET_SPACE_23920. An integer cast to
		/// SystemErrorsCodes that has no entry throws KeyNotFoundException from the indexer,
		/// because no fallback is given.
		/// </summary>
		internal static string GetMessageIDforErrorCode(SystemErrorsCodes code, string brand)
		{
			// The brand is upper-cased with the invariant culture so "peltetro" also matches; any
			// other brand, including an unknown one, uses the second table. A null brand throws.
			return (brand.ToUpper(CultureInfo.InvariantCulture) == "PELTETRO" ? SystemErrorsMessagesPf : SystemErrorsMessagesSe)[code];
		}
		
		#endregion [Methods]
	}
}
