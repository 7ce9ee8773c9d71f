using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Bellero.Core;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
	/// <summary>
	/// Lays out the diagram around the target box. Driver columns keep their last Y in fields, so
	/// results depend on call order and on earlier placements made by this instance.
	/// </summary>
	public class PositionAndConnectionManager : BindableBase
	{
		#region Fields

		/// <summary>
		/// Horizontal gap between neighbouring boxes; a box slot is ObjectWidth plus this value.
		/// </summary>
		internal const Int32 SpaceX = 80;
		private const Int32 SpaceY = 60;
		private const Double Two = 2.0;
		private const Double SideMargin = 40.0;

		private Double _lastCom1Driver;
		private Double _lastCom2Driver;
		private Double _lastInvalidDriver;
		private readonly Double _horizontalDistanceBtwTargetLeftAndComLeft;
		private readonly Double _horizontalDistanceBtwTargetLeftAndEthernetLeft;

		private readonly Double _distanceBtwConnectionLineAndAdditionalDriverLeft;
		private readonly Double _distanceBtwConnectionLineAndComOneDriverLeft;
		private readonly Double _distanceBtwConnectionLineAndComTwoDriverLeft;
		private readonly Double _distanceBtwConnectionLineAndEthernetDriverLeft;

		private readonly Double _verticalDistanceBtwDrivers;
		private readonly Double _verticalDistanceBtwTargetAndDrivers;
		private Double _lastAdditionPortValue;
		private Double _lastUsb;
		#endregion

		#region Public properties

		/// <summary>
		/// Vertical position of last COM1 driver. Has to updated after insert of new connection.
		/// </summary>
		public Double LastCom1DriverTop
		{
			get { return _lastCom1Driver; }

			set
			{
				_lastCom1Driver = value;
				OnPropertyChanged("LastCom1DriverTop");
			}
		}

		/// <summary>
		/// Vertical position of last Invalid driver. Has to updated after insert of new connection.
		/// </summary>
		public Double LastInvalidDriverTop
		{
			get { return _lastInvalidDriver; }

			set
			{
				_lastInvalidDriver = value;
				OnPropertyChanged("LastInvalidDriverTop");
			}
		}

		/// <summary>
		/// Vertical position of last COM2 driver. Has to updated after insert of new connection.
		/// </summary>
		public Double LastCom2DriverTop
		{
			get { return _lastCom2Driver; }

			set
			{
				_lastCom2Driver = value;
				OnPropertyChanged("LastCom2DriverTop");
			}
		}

		/// <summary>
		/// Gets the X position of target control
		/// </summary>
		public Double TargetLeft { get; set; }

		/// <summary>
		/// Gets the Y position of target control
		/// </summary>
		public Double TargetTop { get; set; }
		#endregion

		#region Private properties

		/// <summary>
		/// Gets the height of Common Image control
		/// </summary>
		private static Int32 ObjectHeight
		{
			get { return Convert.ToInt32(Defines.ObjectHeight, CultureInfo.InvariantCulture); }
		}

		private static Int32 ObjectWidth => (Int32)Defines.ObjectWidth;
		private static Int32 BoxWidth => ObjectWidth + SpaceX;
		private static Double TargetHeight => Defines.TargetHeight;
		private static Double TargetWidth => Defines.TargetWidth;

		#endregion

		#region Public methods

		/// <summary>
		/// PositionAndConnectionManager Constructor
		/// </summary>
		public PositionAndConnectionManager()
		{
			//Calculate target positions
			CalculateTarget_Position();

			//Calculate horizontal distances between target and other objects.
			_horizontalDistanceBtwTargetLeftAndEthernetLeft = SideMargin + Defines.TargetWidth;
			// COM, USB and additional drivers sit left of the target by one object width plus its
			// description and the side margin.
			_horizontalDistanceBtwTargetLeftAndComLeft = SideMargin + (ObjectWidth + Defines.DescriptionWidth);

			//Calculate vertical distances between target and other objects.
			_verticalDistanceBtwTargetAndDrivers = Defines.TargetHeight + SpaceY;
			// Step between stacked drivers of one column: one object height plus the vertical gap.
			_verticalDistanceBtwDrivers = SpaceY + ObjectHeight;

			//Calculate middle point of target control. Which will be used to calculate connection points
			_distanceBtwConnectionLineAndComOneDriverLeft = (Defines.TargetWidth / Two / 2.5) + SideMargin;
			// Each serial-type line drops to the target at its own fifth of the target width, so
			// COM1, COM2 and additional lines never overlap. With TargetWidth 200: COM1 at 40+40,
			// COM2 at 80+40, additional at 120+40.
			_distanceBtwConnectionLineAndComTwoDriverLeft = (2 * (Defines.TargetWidth / Two / 2.5)) + SideMargin;
			_distanceBtwConnectionLineAndAdditionalDriverLeft = (3 * (Defines.TargetWidth / Two / 2.5)) + SideMargin;
			_distanceBtwConnectionLineAndEthernetDriverLeft = SideMargin + Defines.TargetWidth / Two / 2.5;
		}

		/// <summary>
		/// Calculates Target top and left position
		/// </summary>
		public void CalculateTarget_Position()
		{
			// The target starts two box slots from the left edge, leaving room for the driver
			// columns on its left.
			TargetLeft = Two * BoxWidth;
			TargetTop = 330;
		}

		#endregion

		#region Connectable lines

		/// <summary>
		/// Creates connection line
		/// </summary>
		/// <param name="availableId"> unused id which will be used to create new Device</param>
		/// <param name="device">Connected device</param>
		public ConnectionModel CreateConnection(Int64 availableId, ConnectedDevicesModel device)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }
			ConnectionModel connection = new ConnectionModel();

			// The id is assigned before the position is computed because the top position uses it
			// as a row index.
			device.ConnectionId = availableId;
			device.XPosition = GetConnectedDevice_LeftPosition(device);
			// Must run after the left position; for COM1, COM2, USB and portless drivers this also
			// updates the stored last top used by later placements.
			device.YPosition = GetConnectedDevice_TopPosition(availableId, device);

			connection.Id = availableId;
			connection.ConnectionType = device.PortType;
			// Stays null for port types without a line case, such as portless drivers.
			connection.ConnectionPoints = GetConnectedDeviceConnectionPoints(device);
			connection.Type = DeviceType.ConnectionPort;

			return connection;
		}

		/// <summary>
		/// Gets the left position of additional port driver
		/// </summary>
		public Double AdditionalPortDriverLeftPosition => TargetLeft - _horizontalDistanceBtwTargetLeftAndComLeft;
		/// <summary>
		/// Gets the top position of additional port driver
		/// </summary>
		/// <param name="connectionId">Unused id, which is used as index to find the position of new Additional port driver</param>
		public Double GetAdditionalPortDriver_TopPosition(Int64 connectionId)
		{
			// Additional ports stack below COM2 if any COM2 exists, else below COM1, else directly
			// under the target. A zero top means no driver of that kind has been placed.
			var lastValue = LastCom2DriverTop;
			if (lastValue.Equals(0.0))
			{
				lastValue = LastCom1DriverTop;
				if (!lastValue.Equals(0.0))
				{
					_lastAdditionPortValue = lastValue = LastCom1DriverTop + (connectionId * _verticalDistanceBtwDrivers);
					return lastValue;
				}
			}

			lastValue = LastCom2DriverTop;
			if (lastValue.Equals(0.0))
			{
				lastValue = LastCom1DriverTop;
				if (lastValue.Equals(0.0))
				{
					// First row under the target: id 1 sits exactly one target height plus SpaceY
					// below TargetTop.
					_lastAdditionPortValue = lastValue = TargetTop + (_verticalDistanceBtwTargetAndDrivers + ((connectionId - 1) * _verticalDistanceBtwDrivers));
					return lastValue;
				}
			}

			_lastAdditionPortValue = lastValue = LastCom2DriverTop + (connectionId * _verticalDistanceBtwDrivers);
			return lastValue;
		}

		/// <summary>
		/// Gets the left position of Com driver
		/// </summary>
		private Double GetComDriver_LeftPosition()
		{
			return (TargetLeft - _horizontalDistanceBtwTargetLeftAndComLeft);
		}

		/// <summary>
		/// Gets the top position of COM1 driver
		/// </summary>
		/// <param name="com1ConnectionId">Unused id, which is used as index to find the position of new COM1 port driver</param>
		private Double GetCom1Driver_TopPosition(Int64 com1ConnectionId)
		{
			// COM1 rows are pushed down by the last portless driver top, so placing a portless
			// driver later does not move existing COM1 drivers.
			LastCom1DriverTop = TargetTop + _verticalDistanceBtwTargetAndDrivers + LastInvalidDriverTop + (com1ConnectionId - 1) * _verticalDistanceBtwDrivers;
			return LastCom1DriverTop;
		}

		/// <summary>
		/// Gets the top position of COM2 driver
		/// </summary>
		/// <param name="connectionId">Unused id, which is used as index to find the position of new COM2 port driver</param>
		private Double GetCom2Driver_TopPosition(Int64 connectionId)
		{
			// COM2 continues below the last COM1 row, offset by its own id, or starts under the
			// target when no COM1 was placed.
			LastCom2DriverTop = Equals(LastCom1DriverTop, 0.0) ? TargetTop + _verticalDistanceBtwTargetAndDrivers + ((connectionId - 1) * _verticalDistanceBtwDrivers)
				: LastCom1DriverTop + (connectionId * _verticalDistanceBtwDrivers);
			return LastCom2DriverTop;
		}

		/// <summary>
		/// Calculates Connection points for Usb driver
		/// </summary>
		/// <param name="device">Device for which connection points are calculated</param>
		/// <exception cref="T:System.ArgumentNullException">If Usb driver has null value</exception>
		private PointCollection GetUsbDriver_ConnectionPoints(SavItem device)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			PointCollection connectionPoints = new PointCollection();

			var driverXCordinates = device.XPosition + ObjectWidth + Defines.DescriptionWidth;
			var driverYCordinates = device.YPosition + ObjectHeight / Two;
			// USB lines run further right than COM2 lines by an extra side margin so the two
			// vertical segments stay apart.
			var centerPointXCordinates = driverXCordinates + _distanceBtwConnectionLineAndComTwoDriverLeft + SideMargin;
			var centerPointYCordinates = driverYCordinates;
			var targetXCordinates = centerPointXCordinates;
			// Every line ends on the bottom edge of the target box.
			var targetYCordinates = TargetTop + TargetHeight;

			connectionPoints.Add(new Point(driverXCordinates, driverYCordinates));
			connectionPoints.Add(new Point(centerPointXCordinates, centerPointYCordinates));
			connectionPoints.Add(new Point(targetXCordinates, targetYCordinates));
			return connectionPoints;
		}

		/// <summary>
		/// Calculates Connection points COM1/COM2 driver
		/// </summary>
		/// <param name="device">Device which connection points are calculated</param>
		private PointCollection GetComDriver_ConnectionPoints(SavItem device)
		{
			PointCollection connectionPoints = new PointCollection();

			var driverXCordinates = device.XPosition + ObjectWidth + Defines.DescriptionWidth;
			var driverYCordinates = device.YPosition + ObjectHeight / Two;
			Double centerPointXCordinates;
			switch (device.PortType)
			{
				case ConnectionPortType.COM1:
					centerPointXCordinates = driverXCordinates + _distanceBtwConnectionLineAndComOneDriverLeft;
					break;
				case ConnectionPortType.COM2:
					centerPointXCordinates = driverXCordinates + _distanceBtwConnectionLineAndComTwoDriverLeft;
					break;
				default:
				{
					// Any port type other than COM1 and COM2, including additional ports, uses the
					// third drop column.
					centerPointXCordinates = driverXCordinates + _distanceBtwConnectionLineAndAdditionalDriverLeft;
				}
					break;
			}
			var centerPointYCordinates = driverYCordinates;
			var targetXCordinates = centerPointXCordinates;
			var targetYCordinates = TargetTop + TargetHeight;

			connectionPoints.Add(new Point(driverXCordinates, driverYCordinates));
			connectionPoints.Add(new Point(centerPointXCordinates, centerPointYCordinates));
			connectionPoints.Add(new Point(targetXCordinates, targetYCordinates));

			return connectionPoints;
		}

		/// <summary>
		/// Gets the new connection of a connected device
		/// </summary>
		/// <param name="drawObjects">The list of available control</param>
		/// <param name="connectedDevice">The connected device</param>
		public ConnectionModel GetConnectedDeviceConnection<T>(List<T> drawObjects, ConnectedDevicesModel connectedDevice) where T : SavItem
		{
			if (drawObjects == null) { throw new ArgumentNullException(nameof(drawObjects)); }
			if (connectedDevice == null) { throw new ArgumentNullException(nameof(connectedDevice)); }

			// At most 10 connections per port type; ids 1 to 10 are tried and the first free one
			// is used.
			var comConnectionId = GetIds(drawObjects, 10, connectedDevice.PortType);
			return CreateConnection(comConnectionId, connectedDevice);
		}
		#endregion

		#region Ethernet line

		/// <summary>
		/// Calculates connection points of Ethernet driver
		/// </summary>
		/// <param name="driver">Ethernet driver</param>
		private PointCollection GetEthernetDriver_ConnectionPoints(SavItem driver)
		{
			PointCollection connectionPoints = new PointCollection();

			// Ethernet drivers sit right of the target, so their line leaves from the driver's
			// left edge and runs left.
			var driverXCordinates = driver.XPosition;
			var driverYCordinates = driver.YPosition + ObjectHeight / Two;
			var centerPointXCordinates = driver.XPosition - _distanceBtwConnectionLineAndEthernetDriverLeft;
			var centerPointYCordinates = driverYCordinates;
			var targetXCordinates = centerPointXCordinates;
			var targetYCordinates = TargetTop + TargetHeight;

			connectionPoints.Add(new Point(driverXCordinates, driverYCordinates));
			connectionPoints.Add(new Point(centerPointXCordinates, centerPointYCordinates));
			connectionPoints.Add(new Point(targetXCordinates, targetYCordinates));

			return connectionPoints;
		}
		/// <summary>
		/// Gets the left position of Ethernet driver
		/// </summary>
		private Double GetEthernetDriver_LeftPosition()
		{
			return TargetLeft + _horizontalDistanceBtwTargetLeftAndEthernetLeft;
		}

		/// <summary>
		/// Gets the top position of Ethernet driver
		/// </summary>
		/// <param name="ethernetConnectionId">Unused id, which is used as index to find the position of new Ethernet port driver</param>
		private Double GetEthernetDriver_TopPosition(Int64 ethernetConnectionId)
		{
			return TargetTop + (_verticalDistanceBtwTargetAndDrivers + ((ethernetConnectionId - 1) * _verticalDistanceBtwDrivers));
		}
		#endregion

		#region Portless Driver calculation

		/// <summary>
		/// Gets the top position of Portless driver
		/// </summary>
		/// <param name="connectionId">Unused id, which is used as index to find the position of new Portless driver</param>
		private Double GetInvalidPortDriver_TopPosition(Int64 connectionId)
		{
			// Portless drivers stack from a fixed top of 30, independent of the target position.
			LastInvalidDriverTop = 30.0 + ((connectionId - 1) * _verticalDistanceBtwDrivers);
			return LastInvalidDriverTop;
		}

		/// <summary>
		/// Gets the left position of Invalid driver
		/// </summary>
		private static Double GetInvalidPortDriver_LeftPosition()
		{
			return SideMargin;
		}

		#endregion

		#region WebClients calculations

		/// <summary>
		/// Gets the new Web client connection
		/// </summary>
		/// <param name="selectedClientModel">Selected Web client information</param>
		public ConnectionModel GetWebClients_Connection(SavItem selectedClientModel)
		{
			return new ConnectionModel
			{
				Id = -2,
				ConnectionType = ConnectionPortType.None,
				Type = DeviceType.ConnectionPort,
				ConnectionPoints = GetWebClientConnectionPoints()
			};
		}

		/// <summary>
		/// Gets the new Web Viewer connection
		/// </summary>
		/// <param name="selectedClientModel">Selected Web Viewer information</param>
		public ConnectionModel GetWebViewer_Connection(SavItem selectedClientModel)
		{
			return new ConnectionModel
			{
				Id = -2,
				ConnectionType = ConnectionPortType.None,
				Type = DeviceType.ConnectionPort,
				ConnectionPoints = GetWebViewerConnectionPoints()
			};
		}

		/// <summary>
		/// Gets the new OPC connection
		/// </summary>
		/// <param name="selectedClientModel">Selected OPC information</param>
		public ConnectionModel GetOPc_Connection(SavItem selectedClientModel)
		{
			return new ConnectionModel
			{
				Id = -3,
				ConnectionType = ConnectionPortType.None,
				Type = DeviceType.ConnectionPort,
				ConnectionPoints = GetOpcConnectionPoints()
			};
		}

		/// <summary>
		/// Gets the left position of Web Client driver
		/// </summary>
		public Double WebClientLeftPosition => TargetLeft + (TargetWidth / Two);

		/// <summary>
		/// Gets the left position of OPC driver
		/// </summary>
		public Double OPcLeftPosition => TargetLeft - (ObjectWidth / 3.0);

		/// <summary>
		/// Gets the left position of Web Viewer driver
		/// </summary>
		public Double WebViewLeftPosition => TargetLeft + TargetWidth + (ObjectWidth / Two);

		/// <summary>
		/// Gets the top position of OPC driver
		/// </summary>
		public Double OpcTopPosition => TargetTop - (SpaceY + ObjectHeight);

		/// <summary>
		/// Gets the left position of Usb driver
		/// </summary>
		private Double GetUsbDriver_LeftPosition()
		{
			return (TargetLeft - _horizontalDistanceBtwTargetLeftAndComLeft);
		}

		/// <summary>
		/// Gets the top position of Usb driver
		/// </summary>
		/// <param name="usbConnectionId">Unused id, which is used as index to find the position of new Usb driver</param>
		private Double GetUsbDriver_TopPosition(Int64 usbConnectionId)
		{
			// USB goes one row below the lowest driver of any serial-type column, so it never
			// overlaps COM1, COM2, additional or earlier USB drivers.
			var lastDriverTop =
				new List<Double>
				{
					LastCom1DriverTop,
					LastCom2DriverTop,
					_lastUsb,
					_lastAdditionPortValue
				}.Max();
			_lastUsb = Equals(lastDriverTop, 0.0) ? TargetTop + _verticalDistanceBtwTargetAndDrivers + ((usbConnectionId - 1) * _verticalDistanceBtwDrivers)
				: lastDriverTop + SpaceY + ObjectHeight;
			return _lastUsb;
		}

		#endregion

		#region Common private methods

		/// <summary>
		/// Updates the connected device location for a particular id
		/// </summary>
		/// <param name="device">Connected device that requires new vertical position</param>
		/// <param name="availableId">Unused id, which is used as index to find the position of new current type driver</param>
		public void UpdateConnectedDeviceLocationForId(ConnectedDevicesModel device, Int32 availableId)
		{
			if (device == null) { throw new ArgumentNullException(nameof(device)); }

			device.XPosition = GetConnectedDevice_LeftPosition(device);
			device.YPosition = GetConnectedDevice_TopPosition(availableId, device);

			// Only COM columns are re-synced here; other types keep the value set during the top
			// position calculation, or none.
			switch (device.PortType)
			{
				case ConnectionPortType.COM1:
					LastCom1DriverTop = device.YPosition;
					break;
				case ConnectionPortType.COM2:
					LastCom2DriverTop = device.YPosition;
					break;
			}
		}

		/// <summary>
		/// Range iterator to find available Id
		/// </summary>
		/// <param name="start">start value</param>
		/// <param name="count">Number of values</param>
		private static IEnumerable<Int64> LongRangeIterator(Int64 start, Int64 count)
		{
			for (Int64 i = 0; i < count; i++)
			{
				yield return start + i;
			}
		}

		/// <summary>
		/// Gets the first unused Id from 1 to maxCount
		/// </summary>
		/// <param name="ids">List of Ids</param>
		/// <param name="maxCount">Maximum Count</param>
		private static Int64 GetAvailableId(List<Int64> ids, Int64 maxCount)
		{
			// Returns 0 when maxCount ids are already used. With ids {1,2,4} and maxCount 10 it
			// returns 3.
			if (ids.Count < maxCount)
			{
				// Duplicate or out-of-range ids in the list count toward Count, so 0 can be
				// returned while a free id still exists.
				var missingIds = LongRangeIterator(1, maxCount).Except(ids);
				return missingIds.First();
			}
			return 0;
		}

		/// <summary>
		/// Gets last id from existing connection and Returns unused id
		/// </summary>
		/// <param name="drawObjects">List of connections</param>
		/// <param name="maxCount"> Max count of Connections</param>
		/// <param name="connectionType">Connection Port Type</param>
		private static Int64 GetIds<T>(List<T> drawObjects, Int32 maxCount, ConnectionPortType connectionType) where T : SavItem
		{
			List<Int64> connectionIds = new List<Int64>();
			// Only ConnectionModel entries match; other items in the list are ignored even if
			// their PortType matches.
			var findObjects = drawObjects.FindAll(x => (x as ConnectionModel)?.ConnectionType == connectionType);

			if (findObjects.Count <= 0)
			{
				return GetAvailableId(connectionIds, maxCount);
			}
			connectionIds.AddRange(findObjects.Select(item => item.Id));
			return GetAvailableId(connectionIds, maxCount);
		}

		/// <summary>
		/// Gets the left position of Connected device
		/// </summary>
		/// <param name="device">Connected Device</param>
		private Double GetConnectedDevice_LeftPosition(SavItem device)
		{
			switch (device.PortType)
			{
				case ConnectionPortType.Additional:
					return AdditionalPortDriverLeftPosition;
				case ConnectionPortType.COM1:
					return GetComDriver_LeftPosition();
				case ConnectionPortType.COM2:
					return GetComDriver_LeftPosition();
				case ConnectionPortType.Ethernet:
					return GetEthernetDriver_LeftPosition();
				case ConnectionPortType.USB:
					return GetUsbDriver_LeftPosition();
				default:
					return GetInvalidPortDriver_LeftPosition();
			}
		}

		/// <summary>
		/// Gets the top position of Connected Device
		/// </summary>
		/// <param name="availableId">Unused id, which is used as index to find the position of new current type driver</param>
		/// <param name="device">Connected driver</param>
		private Double GetConnectedDevice_TopPosition(Int64 availableId, ConnectedDevicesModel device)
		{
			switch (device.PortType)
			{
				case ConnectionPortType.Additional:
					return GetAdditionalPortDriver_TopPosition(availableId);
				case ConnectionPortType.COM1:
					return GetCom1Driver_TopPosition(availableId);
				case ConnectionPortType.COM2:
					return GetCom2Driver_TopPosition(availableId);
				case ConnectionPortType.Ethernet:
					return GetEthernetDriver_TopPosition(availableId);
				case ConnectionPortType.USB:
					return GetUsbDriver_TopPosition(availableId);
				default:
					return GetInvalidPortDriver_TopPosition(availableId);
			}
		}

		/// <summary>
		/// Calculates Connection points
		/// </summary>
		/// <param name="device">Connected Device</param>
		private PointCollection GetConnectedDeviceConnectionPoints(ConnectedDevicesModel device)
		{
			PointCollection connectionPoints = null;
			switch (device.PortType)
			{
				case ConnectionPortType.Additional:
				case ConnectionPortType.COM1:
				case ConnectionPortType.COM2:
					connectionPoints = GetComDriver_ConnectionPoints(device);
					break;
				case ConnectionPortType.Ethernet:
					connectionPoints = GetEthernetDriver_ConnectionPoints(device);
					break;
				case ConnectionPortType.USB:
					connectionPoints = GetUsbDriver_ConnectionPoints(device);
					break;
			}

			return connectionPoints;
		}

		/// <summary>
		/// Calculates the connection points of Web Client driver
		/// </summary>
		private PointCollection GetWebClientConnectionPoints()
		{
			PointCollection connectionPoints = new PointCollection();
			var webClientX = TargetLeft + (TargetWidth / 2) + SpaceX;
			var webClientY = TargetTop;

			var centerX = webClientX;
			var centerY = TargetTop - SpaceY;

			connectionPoints.Add(new Point(webClientX, webClientY));
			connectionPoints.Add(new Point(centerX, centerY));
			return connectionPoints;
		}

		/// <summary>
		/// Calculates the connection points of Web viewer driver
		/// </summary>
		private PointCollection GetWebViewerConnectionPoints()
		{
			PointCollection connectionPoints = new PointCollection();
			double webViewX = WebViewLeftPosition + (Defines.ObjectWidth / Two);
			// The viewer line runs 30 above the target, between the target top and the web client
			// row at SpaceY above it.
			var webViewY = TargetTop - 30.0;

			var centerY = TargetTop - SpaceY;
			var centerX = webViewX;

			connectionPoints.Add(new Point(centerX, centerY));
			connectionPoints.Add(new Point(webViewX, webViewY));


			// Same X as the web client line, so the viewer line joins the target where the web
			// client line does.
			var tCenterX = TargetLeft + (TargetWidth / 2) + SpaceX;
			connectionPoints.Add(new Point(tCenterX, webViewY));
			connectionPoints.Add(new Point(tCenterX, TargetTop));

			return connectionPoints;
		}

		/// <summary>
		/// Calculates the connection points of Opc driver
		/// </summary>
		private PointCollection GetOpcConnectionPoints()
		{
			PointCollection connectionPoints = new PointCollection();
			var opcX = OPcLeftPosition + (Defines.ObjectWidth / Two);
			var opcY = TargetTop - SpaceY;

			connectionPoints.Add(new Point(opcX, opcY));
			connectionPoints.Add(new Point(opcX, TargetTop));
			return connectionPoints;
		}
		#endregion
	}
}
