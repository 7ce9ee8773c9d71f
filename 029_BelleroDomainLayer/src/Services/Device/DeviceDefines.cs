/*
 * Shared constants for the device service: communication DLL names for 32- and 64-bit, folder and
 * file names, the driver configuration database name, and the key strings used for Name/Value
 * configuration rows.
 */
using System;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Device
{
	[CoverageExcludeAttribute]
	internal class DeviceDefines
	{
		#region Constants

		public const string CommInterfaceDLLName_W32 = "CommunicationInterface.dll";
		public const string CommInterfaceDLLName_X64 = "CommunicationInterface.x64.dll";
		public const string DeviceInfoFolder = "DeviceInfo";
		public const string DriverCacheFileName = "Drivers.xml";
		public const string DriverConfigDbName = "DriverConfig.db";
		public const string DriverCurrentFileVersion = "0.0.3";
		public const string DriversFolderName = "Drivers";
		public const string HMIDeviceInfoFileName = "HMIDeviceInfo.xml";
		public const string PLCInfoFileName = "PLCs.xml";

		/// <summary>
		/// Suffix placed after "_Configuration_" when DriverDbConnector.Save names a driver's
		/// settings table, giving e.g. "Driver_0_Configuration_0"; Connect looks for the same
		/// literal suffix.
		/// </summary>
		internal const string DriverConfigDbNumber = "0";
		internal const string DriverName = "DriverName";
		internal const string EquipmentInternalName = "EquipmentInternalName";
		internal const string ID = "ID";
		internal const string InternalName = "InternalName";
		internal const string MaxDriver = "MaxDriver";
		internal const string MaxEquipment = "MaxEquipment";
		/// <summary>
		/// Held as ushort, so the value fits 0 to 65535.
		/// </summary>
		internal const ushort MaxEquipmentCount = 128;
		internal const string ModuleName = "ModuleName";
		internal const string Name = "Name";
		internal const string PortName = "PortName";
		/// <summary>
		/// Day-first pattern with a 24-hour clock and two-digit day and month.
		/// </summary>
		internal const string TimestampFormat = "dd-MM-yyyy HH:mm:ss";
		internal const string Type = "Type";
		internal const string Value = "Value";

		#endregion
	}
}
