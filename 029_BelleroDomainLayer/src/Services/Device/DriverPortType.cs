/*
 * String constants naming driver port types; each value equals its own field name.
 */
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Device
{
	[CoverageExcludeAttribute]
	class DriverPortType
	{
		internal const string CanOpen = "CanOpen";
		internal const string COMPort = "COMPort";
		internal const string Ethernet = "Ethernet";
		internal const string Profibus = "Profibus";
		internal const string USBPort = "USBPort";
	}
}
