/*
 * Loads and saves driver and equipment configuration held in an SQLite file as Name/Value tables.
 * Connect lists the tables from sqlite_master and takes driver ids from tables named exactly
 * "Driver_<digits>". For each id it builds a driver from "Driver_<id>_Configuration_0" and
 * equipment from every table starting with "Driver_<id>_Equipment_", and registers both with the
 * driver manager. It adds a driver to Drivers only when device info knows its internal names. Save
 * deletes the file and rebuilds it from Drivers, numbering drivers and equipment from 0. Frames
 * lists are written as JSON with function-code text, and FileName must be set, normally by
 * Connect, before Save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Utilities;
using Codeplex.Data;
using EnumValue = Bellero.DomainLayer.Models.ScreenDesign.PropertyValues.EnumValue;
using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;
using IValueContainer = Bellero.SharedInterfaces.Interfaces.IValueContainer;


namespace Bellero.DomainLayer.Services.Device
{
	[CoverageExcludeAttribute]
	class DriverDbConnector : IDriverDbConnector
	{
		private Interface.IDbConnector _connector;
		private IDeviceFactory _deviceFactory;
		private IDriverManagerInterface _driverManagerInterface;
		private IEventPublisher _eventPublisher;
		private string _filePath;


		/// <summary>
		/// Resolved from the service locator on every access rather than cached like
		/// _eventPublisher.
		/// </summary>
		private IDeviceInfoInternal _deviceInfo => DomainServiceLocator.Default.Resolve<IDeviceInfoInternal>();

		#region Constants

		// ReSharper disable InconsistentNaming
		private const string ConfigurationTablePartName = "_Configuration_";
		private const string DriverName = "DriverName";
		private const string DriverPrefix = "Driver_";
		private const string EquipmentInternalName = "EquipmentInternalName";
		private const string EquipmentTablePartName = "_Equipment_";
		private const string ID = "ID";
		private const string InternalName = "InternalName";
		private const string MaxDrivers = "MaxDrivers";
		private const string MaxEquipments = "MaxEquipments";
		private const string ModuleName = "ModuleName";
		private const string Name = "Name";
		private const string PortName = "PortName";
		private const string Value = "Value";

		/// <summary>
		/// Driver property names that Save may store as enum display text instead of raw data when
		/// their "BaseType" is "String"; compared case-insensitively.
		/// </summary>
		private List<string> stringList = new List<string>
		{
			"SioType",
			"Speed",
			"Flow",
			"VCC",
			"StringMode",
			"StringEncode"
		};

		// ReSharper restore InconsistentNaming
		#endregion

		internal DriverDbConnector(Interface.IDbConnector connector, IDeviceFactory deviceFactory,
			IDriverManagerInterface driverManagerInterface)
		{
			if (connector == null)
			{
				throw new ArgumentNullException(nameof(connector));
			}

			if (deviceFactory == null)
			{
				throw new ArgumentNullException(nameof(deviceFactory));
			}

			if (driverManagerInterface == null)
			{
				throw new ArgumentNullException(nameof(driverManagerInterface));
			}

			_deviceFactory = deviceFactory;
			_connector = connector;
			_driverManagerInterface = driverManagerInterface;
			// Drivers starts empty, so Save on a fresh instance writes no driver tables.
			Drivers = new DataModelCollection<IDriver>();

			// Resolved once here; Connect publishes one event per accepted driver through it.
			_eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
		}

		public DataModelObservableCollection<IDriver> Drivers { get; private set; }

		public string FileName
		{
			get { return _filePath; }
			// The value is a folder and the stored path appends "DriverConfig.db", the same name
			// as DeviceDefines.DriverConfigDbName; setting "Proj" makes FileName "Proj" combined
			// with "DriverConfig.db".
			set { _filePath = Path.Combine(value, "DriverConfig.db"); }
		}

		private IDbConnection DbConnection
		{
			// Asks the connector for a connection to FileName on each access, so every query in
			// Connect and Save goes through GetConnection.
			get { return _connector.GetConnection(FileName); }
		}

		public void Clear()
		{
			Drivers?.Clear();
		}

		public void Connect(string path)
		{
			// Leaves Drivers existing and empty before loading, so a second Connect does not keep
			// drivers from the first.
			Clear();
			if (Drivers == null)
			{
				Drivers = new DataModelCollection<IDriver>();
			}
			else
			{
				Drivers.Clear();
			}

			FileName = path;

			try
			{
				// Names of all tables in the file; they serve both for finding driver ids and for
				// matching equipment tables.
				var tableNames =
					DbExecutor.ExecuteReader(DbConnection, "SELECT * FROM sqlite_master WHERE type = 'table'")
						.Select(r => r["name"] as string).ToArray();

				// Only tables named exactly "Driver_<digits>" yield ids;
				// "Driver_3_Configuration_0" does not match, but "Driver_3" gives id 3.
				foreach (var id in GetDriverDbIds(tableNames))
				{
					// For id 3 this is "Driver_3_Configuration_0"; an id without that table is
					// skipped entirely.
					var driverTable = DriverPrefix + id + "_Configuration_0";
					if (!Common.TableExists(DbConnection, driverTable))
					{
						continue;
					}

					var driver = _deviceFactory.CreateDriver(DbConnection, driverTable);

					// Registration happens before the device-info check, so a driver later left
					// out of Drivers is still registered, along with its equipment.
					_driverManagerInterface.RegisterDriver(driver);

					// The prefix ends in an underscore, so "Driver_1_Equipment_" matches
					// "Driver_1_Equipment_0" but not "Driver_10_Equipment_0"; equipment is taken
					// in sqlite_master order.
					var deviceTable = DriverPrefix + id + EquipmentTablePartName;
					var equipments = new List<IEquipment>();
					foreach (var t in tableNames)
					{
						if (!t.StartsWith(deviceTable, StringComparison.OrdinalIgnoreCase))
						{
							continue;
						}

						if (!Common.TableExists(DbConnection, t))
						{
							continue;
						}

						var equipment = _deviceFactory.CreateEquipment(DbConnection, t, driver);
						// A table the factory cannot turn into equipment is skipped without error.
						if (equipment == null)
						{
							continue;
						}

						_driverManagerInterface.RegisterEquipment(driver, equipment);
						driver.AddEquipment(equipment);
						equipments.Add(equipment);
					}

					// Looked up from the driver's own internal name and equipment internal name.
					var availableEquipment = _deviceInfo.GetPlcDeviceInfoFromInternalName(driver.InternalName,
						driver.EquipmentInternalName);

					// Only a driver with known device info is listed and announced, with the
					// equipment collected above.
					if (availableEquipment != null)
					{
						Drivers.Add(driver);
						_eventPublisher.Publish(new DriverModifiedBindingEvent(equipments));
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure stops loading of the remaining drivers, keeps those already added,
				// and is traced and rethrown to the caller.
				Trace.Write(ex.Message);
				throw;
			}
		}

		public void Save()
		{
			// Removing the old file lets the CREATE TABLE statements below start from an empty
			// database; drivers or equipment removed from the model leave no tables behind.
			if (File.Exists(FileName))
			{
				File.Delete(FileName);
			}

			// Tables are numbered by position in Drivers, not by driver.ID, so a driver loaded
			// from "Driver_5" may be saved as "Driver_0"; the ID row still holds the real ID.
			var driverNumber = 0;
			foreach (var driver in Drivers)
			{
				var driverTableName = DriverPrefix + driverNumber;
				// "Driver_N" gets columns but no rows; Connect needs the name only to find id N.
				DbExecutor.ExecuteNonQuery(DbConnection, $"CREATE TABLE {driverTableName}({Name} TEXT, {Value} TEXT)");

				var driverConfigurationTableName = driverTableName + ConfigurationTablePartName + DeviceDefines.DriverConfigDbNumber;
				DbExecutor.ExecuteNonQuery(DbConnection,
					$"CREATE TABLE {driverConfigurationTableName}({Name} TEXT, {Value} TEXT)");
				using (var exec = new DbExecutor(DbConnection))
				{
					// Six fixed rows come first, then one row per driver property.
					exec.Insert(driverConfigurationTableName, new { Name = ID, Value = driver.ID });
					exec.Insert(driverConfigurationTableName, new { Name = InternalName, Value = driver.InternalName });
					exec.Insert(driverConfigurationTableName, new { Name = ModuleName, Value = driver.ModuleName });
					exec.Insert(driverConfigurationTableName, new { Name = DriverName, Value = driver.Name });
					exec.Insert(driverConfigurationTableName, new { Name = PortName, Value = driver.PortName });
					exec.Insert(driverConfigurationTableName, new { Name = EquipmentInternalName, Value = driver.EquipmentInternalName });

					foreach (var property in driver.Properties)
					{
						var valueContainer = property.Value as IValueContainer;

						object value;
						object valueProperty = property.GetValueOrDefault("BaseType");

						// A listed property with a non-null BaseType follows the rule below; all
						// other properties store their raw data.
						if (stringList.Contains(property.Name, StringComparer.OrdinalIgnoreCase) && valueProperty != null)
						{
							if ((valueProperty != null ? valueProperty.ToString() : null) == "String")
							{
								// Stores the DefaultDisplayText of the enum item whose Value
								// equals the data; for SioType with data 1, the text of item 1. It
								// is null when the value is not an EnumValue or no item matches.
								value = (valueContainer as EnumValue)
									?.EnumItems?.FirstOrDefault(prop => prop.Value == (int)valueContainer?.Data)?.DefaultDisplayText;
							}
							else
							{
								value = valueContainer?.Data;

							}
						}
						else
						{
							value = valueContainer?.Data;
						}

						// A null value is written as DBNull so the row still exists.
						exec.Insert(driverConfigurationTableName, new { property.Name, Value = value ?? DBNull.Value });

					}

					exec.TransactionComplete();
				}

				var equipmentNumber = 0;
				foreach (var equipment in driver.Equipments)
				{
					// Gives "Driver_0_Equipment_0", "Driver_0_Equipment_1" and so on, matching the
					// prefix Connect scans for.
					var equipmentConfigurationConfigTableName = driverTableName + EquipmentTablePartName + equipmentNumber;
					DbExecutor.ExecuteNonQuery(DbConnection,
						$"CREATE TABLE {equipmentConfigurationConfigTableName}({Name} TEXT, {Value} TEXT)");

					using (var exec = new DbExecutor(DbConnection))
					{
						exec.Insert(equipmentConfigurationConfigTableName, new { Name = ID, Value = equipment.ID });
						exec.Insert(equipmentConfigurationConfigTableName, new { Name = InternalName, Value = equipment.InternalName });
						exec.Insert(equipmentConfigurationConfigTableName, new { Name, Value = equipment.Name });
						// Checksum keys are written in upper case, e.g. "SL_CID".
						exec.Insert(equipmentConfigurationConfigTableName,
							new { Name = "SL_Cid".ToUpper(CultureInfo.CurrentCulture), Value = equipment.ChecksumValues.SL_Cid });
						exec.Insert(equipmentConfigurationConfigTableName,
							new { Name = "SL_Mid".ToUpper(CultureInfo.CurrentCulture), Value = equipment.ChecksumValues.SL_Mid });
						exec.Insert(equipmentConfigurationConfigTableName,
							new { Name = "SL_Aid".ToUpper(CultureInfo.CurrentCulture), Value = equipment.ChecksumValues.SL_Aid });
						exec.Insert(equipmentConfigurationConfigTableName,
							new { Name = "SL_Lid".ToUpper(CultureInfo.CurrentCulture), Value = equipment.ChecksumValues.SL_Lid });
						exec.Insert(equipmentConfigurationConfigTableName,
							new { Name = "SL_Did".ToUpper(CultureInfo.CurrentCulture), Value = equipment.ChecksumValues.SL_Did });
						exec.Insert(equipmentConfigurationConfigTableName,
							new
							{
								Name = "SL_UsesComplexType".ToUpper(CultureInfo.CurrentCulture),
								Value = equipment.ChecksumValues.SL_UsesComplexType
							});
						exec.Insert(equipmentConfigurationConfigTableName,
							new
							{
								Name = "SL_ExternalFileName".ToUpper(CultureInfo.CurrentCulture),
								Value = equipment.ChecksumValues.SL_ExternalFileName
							});

						// Is addressing mode switch for iecAddress on?
						var isIecMode = object.Equals(equipment.Properties["Addressing Mode;IecAddress"], true);

						// IEC mode is true only when the property holds a boxed true; anything
						// else, null included, means false.
						AddPropertiesToDatabase(exec, equipmentConfigurationConfigTableName, equipment.Properties, isIecMode);
						exec.TransactionComplete();
					}

					equipmentNumber++;
				}

				driverNumber++;
			}
		}

		/// <summary>
		/// Writes a property collection as flat Name/Value rows, descending into nested
		/// collections. The checks run in order, so a value container is written as data even if
		/// named "Frames". A property that is none of the three kinds handled here is not saved.
		/// </summary>
		private void AddPropertiesToDatabase(DbExecutor exec, string equipmentConfigurationConfigTableName,
			SharedInterfaces.Interfaces.IPropertyCollectionCore properties, bool iecMode)
		{
			foreach (var p in properties)
			{
				IValueContainer valueContainer;
				SharedInterfaces.Interfaces.IPropertyCollectionCore childPropertyCore;
				ListValue frames;
				if ((valueContainer = p.Value as IValueContainer) != null)
				{
					if (p.Name == "StringEncode" ||
						p.Name == "StringMode")
					{
						// Save the localization key instead of the display text where one exists
						var savedValue = SaveStringModeAndEncodeProperties(valueContainer);
						exec.Insert(equipmentConfigurationConfigTableName, new { p.Name, Value = savedValue ?? DBNull.Value });
					}
					else
					{
						exec.Insert(equipmentConfigurationConfigTableName,
							new { p.Name, Value = valueContainer?.Data ?? DBNull.Value });
					}
				}
				else if ((childPropertyCore = p.Value as SharedInterfaces.Interfaces.IPropertyCollectionCore) != null)
				{
					// multi propertyGrid
					AddPropertiesToDatabase(exec, equipmentConfigurationConfigTableName, childPropertyCore, iecMode);
				}
				else if ((frames = p.Value as ListValue) != null && p.Name == "Frames")
				{
					// Convert frames list to json string 
					exec.Insert(equipmentConfigurationConfigTableName,
						new { p.Name, Value = ConvertFrameListToJson(frames, iecMode) });
				}
			}
		}

		/// <summary>
		/// Convert "Frames" list to json string format 
		/// </summary>
		/// <param name="listValue"></param>
		/// <param name="iecMode">IEC61850 switch addressing mode</param>
		/// <returns></returns>
		private string ConvertFrameListToJson(ListValue listValue, bool iecMode)
		{
			// Each frame becomes one dictionary in the JSON array; Dictionary.Add throws if a
			// frame has two children with the same name.
			var framesList = new List<Dictionary<string, object>>(listValue.Count);
			var framesContentList = listValue.Contents;
			foreach (SharedInterfaces.Interfaces.IPropertyCollectionValue content in framesContentList)
			{
				var frameDic = new Dictionary<string, object>();

				// Stays -1 when the frame has no ReadFunctionCode, and with -1 the write code text
				// comes out empty.
				int readFunction = -1;
				IProperty writeFunctionProperty = null;

				foreach (var childProp in content.Children)
				{
					if (childProp.Name == null)
					{
						continue;
					}

					var intValue = childProp.Value as IntValue;
					if (intValue != null)
					{
						// Negative values are stored as 0
						frameDic.Add(childProp.Name, intValue.Value < 0 ? 0 : intValue.Value);
						continue;
					}

					var enumValue = childProp.Value as EnumValue;
					if (enumValue != null)
					{
						// Enum children other than the two function codes are left out of the
						// JSON.
						if (childProp.Name == "ReadFunctionCode")
						{
							readFunction = enumValue.Value;
							frameDic.Add(childProp.Name, GetReadFunctionCodeText(readFunction, iecMode));
						}
						else if (childProp.Name == "WriteFunctionCode")
						{
							// Held back until all children are read, because its text depends on
							// ReadFunctionCode, which may come later in the list.
							writeFunctionProperty = childProp;
						}
						continue;
					}

					var valueContainer = childProp.Value as IValueContainer;
					if (valueContainer != null)
					{
						frameDic.Add(childProp.Name, valueContainer.Data);
					}
				}

				if (writeFunctionProperty != null)
				{
					// Write function needs to consider read function as well, especially in IEC mode
					frameDic.Add(writeFunctionProperty.Name,
						GetWriteFunctionCodeText(writeFunctionProperty, readFunction, iecMode));
				}

				if (!frameDic.ContainsKey("WriteBoundary"))
				{
					// Default write boundary when the frame has none
					frameDic["WriteBoundary"] = 0;
				}
				framesList.Add(frameDic);
			}

			// Serialized as an array of objects, one per frame, keyed by child property name.
			return JsonHelper.Serialize(framesList);
		}

		/// <summary>
		/// Maps the read enum index to code text: 0 "01", 1 "02" or "03" in IEC mode, 2 "04", 3
		/// "03"; any other index, including -1, gives an empty string.
		/// </summary>
		private string GetReadFunctionCodeText(int value, bool iecMode)
		{
			switch (value)
			{
				case 0:
					return "01";
				case 1:
					return iecMode ? "03" : "02";
				case 2:
					return "04";
				case 3:
					return "03";
				default:
					return string.Empty;
			}
		}

		private string GetWriteFunctionCodeText(IProperty writeFunctionCodProperty, int readFunctionCode, bool iecMode)
		{
			// The cast relies on the caller passing only a property whose value is an EnumValue.
			var enumValue = (EnumValue)writeFunctionCodProperty.Value;
			var writeFunctionCodeType = enumValue.Value;
			if (writeFunctionCodeType < 0)
			{
				return string.Empty;
			}

			// With IEC mode, read index 1 produces "03" like index 3, so it is treated as 3 here
			// too.
			if (iecMode && readFunctionCode == 1)
			{
				//IEC mode use Read Parameter
				readFunctionCode = 3;
			}

			// Write index 0 picks the first code and any other index the second; e.g. IEC mode,
			// read 1, write 1 becomes read 3, giving "10".
			if (readFunctionCode == 0)
			{
				return writeFunctionCodeType == 0 ? "05" : "0F";
			}

			if (readFunctionCode == 3)
			{
				return writeFunctionCodeType == 0 ? "06" : "10";
			}

			// Read indexes 2 and -1, and 1 without IEC mode, have no write code.
			return string.Empty;
		}

		private List<int> GetDriverDbIds(IEnumerable<string> tableNames)
		{
			var driverIds = new List<int>();
			foreach (var tableName in tableNames)
			{
				// The regex is anchored at both ends, so only the bare driver tables pass.
				if (Regex.IsMatch(tableName, FormattableString.Invariant($"^{DriverPrefix}[0-9]+$")))
				{
					int id;
					// TryParse also drops names whose digits overflow an int, such as
					// "Driver_99999999999", even though they pass the regex.
					if (int.TryParse(tableName.Replace(DriverPrefix, ""), out id))
					{
						driverIds.Add(id);
					}
				}
			}

			return driverIds;
		}

		private object SaveStringModeAndEncodeProperties(IValueContainer valueContainer)
		{
			// Uses the first enum item whose Value equals the data. A value that is not an
			// EnumValue gives null without evaluating the lambda.
			if ((valueContainer as EnumValue)?.EnumItems?.FirstOrDefault(prop => prop.Value == (int)valueContainer?.Data)
				?.LocalizationKey != null)
			{
				return (valueContainer as EnumValue)?.EnumItems?
					.FirstOrDefault(prop => prop.Value == (int)valueContainer?.Data)?.LocalizationKey;
			}
			if ((valueContainer as EnumValue)?.EnumItems?.FirstOrDefault(prop => prop.Value == (int)valueContainer?.Data) ==
				null)
			{
				return null;
			}

			return (valueContainer as EnumValue)?.EnumItems?
				.FirstOrDefault(prop => prop.Value == (int)valueContainer?.Data)?.DisplayText;
		}
	}
}
