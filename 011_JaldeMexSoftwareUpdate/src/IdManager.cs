/*
 * Sorts license records into five public ID lists by trust value and status, placing each record's
 * fulfillment ID in exactly one list. ReadOneLicensingIds replaces all five lists, so it must run
 * before any list is read; until then they are null.
 */
namespace JaldeMex.IdManager
{
	using System;
	using System.Collections.Generic;

	public static class IdManager
	{
		public static List<String> FullCodeIds { get; private set; }
		
		public static List<String> ShortCodeIds { get; private set; }
		
		public static List<String> TrialIds { get; private set; }

		public static List<string> DisabledIds { get; private set; }

		public static List<string> UntrustedIds { get; private set; }

		/// <summary>
		/// Each call builds fresh lists, so IDs from an earlier call are dropped, not duplicated.
		/// </summary>
		public static void ReadOneLicensingIds()
		{
			FullCodeIds = new List<string>();
			ShortCodeIds = new List<String>();
			TrialIds = new List<String>();
			DisabledIds = new List<String>();
			UntrustedIds = new List<String>();

			List<OneLicInfo> oneLicList = new List<OneLicInfo>();
			foreach (OneLicInfo info in oneLicList)
			{
				// Checks run in priority order, so a trusted record that is both disabled and
				// trial goes only to DisabledIds.
				if (info.TrustedBits != 7)
				{
					// TrustedBits 5 gives the entry "ID(0x5)".
					UntrustedIds.Add(info.FulfillmentId + "(" + String.Format("0x{0:x}", info.TrustedBits) + ")");
				}
				else if (info.IsDisabledStatus)
				{
					DisabledIds.Add(info.FulfillmentId);
				}
				else if (info.IsShortCodeFulfillment)
				{
					ShortCodeIds.Add(info.FulfillmentId);
				}
				else if (info.IsTrialFulfillment)
				{
					TrialIds.Add(info.FulfillmentId);
				}
				else
				{
					FullCodeIds.Add(info.FulfillmentId);
				}
			}
		}
	}

	internal class OneLicInfo
	{
		public string ProductName { get; set; }

		public string Version { get; set; }

		public string PartNumber { get; set; }

		public string ActivationId { get; set; }

		public string FulfillmentId { get; set; }

		public string EntitlementId { get; set; }

		public string OwnerEmail { get; set; }

		public string UserEmail { get; set; }

		/// <summary>
		/// Any value other than 7 sends the record to UntrustedIds.
		/// </summary>
		public int TrustedBits { get; set; }


		public bool IsDisabledStatus { get; set; }
		
		public bool IsShortCodeFulfillment { get; set; }
		
		public bool IsTrialFulfillment { get; set; }
	}
}
