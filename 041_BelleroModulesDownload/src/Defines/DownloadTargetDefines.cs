/*
 * Holds the duplex options and the string names of Ethernet network settings, with a nested Key
 * class that gives an upper-case key for most of the same settings.
 */
namespace Bellero.Modules.Download.Defines
{
	public enum EthernetDuplex { Half = 0, Full = 1 };

	public static class NetworkSettings
	{
		public const string Ethernet1 = "Ethernet1";
		public const string Ethernet2 = "Ethernet2";

		/// <summary>
		/// The constant's name and its value differ here: AutoNegotiation holds the text
		/// "AutoRecognition".
		/// </summary>
		public const string AutoNegotiation = "AutoRecognition";
		public const string DHCPEnable = "DHCPEnable";
		public const string Dns_Enable = "DNSEnable";
		public const string Dns_ServerIP4 = "DNSIPv4Address";
		public const string DuplexSetting = "DuplexSetting";
		public const string Gateway = "IPv4DefaultGateway";
		public const string IPV4 = "IPv4Address";
		public const string SpeedSetting = "SpeedSetting";
		public const string SubnetMask = "IPv4SubnetMask";

		/// <summary>
		/// No constant in Key corresponds to this one.
		/// </summary>
		public const string DownloadEthernetSettings = "DownloadEthernetSettings";

		/// <summary>
		/// Each constant here shares its name with an outer constant but holds an upper-case text,
		/// so the two classes give two distinct strings for one setting.
		/// </summary>
		public static class Key
		{
			public const string AutoNegotiation = "AUTONEGOTIATION";
			public const string DHCPEnable = "DHCPENABLE";
			public const string Dns_Enable = "DNS_ENABLE";
			public const string Dns_ServerIP4 = "DNS_SERVERIP4";
			public const string DuplexSetting = "DUPLEXSETTING";
			public const string Gateway = "GATEWAY";
			public const string IPV4 = "IPV4";
			public const string SpeedSetting = "SPEEDSETTING";
			public const string SubnetMask = "SUBNETMASK";

		}
	}
}
