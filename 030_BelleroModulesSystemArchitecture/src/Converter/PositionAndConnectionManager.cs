/*
 * Lays out drivers and their connection lines on the architecture canvas around a single target
 * box. The constructor places the target at (360,190) and derives the spacings once from Defines.
 * GetDriverConnection then calls CreateConnection, which gives a driver a free id for its port
 * type, positions the driver by port type and builds the polyline that joins it to the target. COM
 * and additional-port drivers stack in one column to the left of the target, and Ethernet and USB
 * drivers each have a column to the right. LastCom1DriverTop and LastCom2DriverTop carry state
 * between calls, so the order in which COM1, COM2 and additional-port drivers are placed changes
 * where they end up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Bellero.Infrastructure.Defines;
using Bellero.Modules.SystemArchitecture.Constants;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.SystemArchitectureTools;

namespace Bellero.Modules.SystemArchitecture.Converter
{
    public class PositionAndConnectionManager : INotifyPropertyChanged
    {
        // Space between objects.
        private const int SpaceX = 80;
        private const int SpaceY = 60;
        /// <summary>
        /// Tops of the most recently placed COM1 and COM2 drivers. A value of 0 means none has been
        /// placed yet, and the COM2 and additional-port layouts use this to decide where to stack.
        /// </summary>
        private double _lastCom1Driver;
        private double _lastCom2Driver;
        // COM port view width calculation height.
        private double Hc;
        // Ethernet comport view width calculation height.
        private double He;
        // USB comport view width calculation height.
        private double Hu;
        // Distance to line for additional port.
        private double la;
        // Distance to line for COM1 port.
        private double lc1;
        // Distance to line for COM2 port.
        private double lc2;
        // Distance to line for Ethernet port.
        private double le;
        // Distance to line for USB port.
        private double lu;
        // vertial distance from device to device.
        private double Vdd;
        // veritcal distance from target to device.
        private double Vtd;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setter raises PropertyChanged with the name supplied by CallerMemberName, even when
        /// the value has not changed.
        /// </summary>
        public double LastCom1DriverTop
        {
            get
            {
                return this._lastCom1Driver;
            }
            set
            {
                this._lastCom1Driver = value;
                this.OnPropertyChanged();
            }
        }
        public double LastCom2DriverTop
        {
            get
            {
                return this._lastCom2Driver;
            }
            set
            {
                this._lastCom2Driver = value;
                this.OnPropertyChanged();
            }
        }
        /// <summary>
        /// Top-left corner of the target box, set by CalculateTarget_Position; every driver
        /// position and line end point is derived from it.
        /// </summary>
        public double TargetLeft { get; set; } 
        public double TargetTop { get; set; }

        /// <summary>
        /// Both sizes are 100, so adding SpaceX and SpaceY gives grid cells 180 wide and 160 high.
        /// </summary>
        private int ObjectHeight { get { return Convert.ToInt32(Defines.ObjectHeight); } }
        private int ObjectWidth { get { return (int)Defines.ObjectWidth; } }
        private int BoxHeight { get { return this.ObjectHeight + PositionAndConnectionManager.SpaceY; } }
        private int BoxWidth { get { return this.ObjectWidth + PositionAndConnectionManager.SpaceX; } }
        private double targetHeight { get { return Defines.TargetHeight; } }
        private double targetWidth { get { return Defines.TargetWidth; } }

        /// <summary>
        /// Worked values with the current Defines: He 140, Hu 320, Hc 140, Vtd 160, Vdd 160, lu 40,
        /// lc1 60, lc2 80, la 100, le 60. CalculateTarget_Position runs first, although none of
        /// these spacings read the target position.
        /// </summary>
        public PositionAndConnectionManager()
        {
            CalculateTarget_Position();

            this.He = 40 + this.targetWidth;
            this.Hu = this.He + this.BoxWidth;
            this.Hc = 40 + this.ObjectWidth;
            this.Vtd = this.targetHeight + 60;
            this.Vdd = PositionAndConnectionManager.SpaceY + this.ObjectHeight;
            this.lu = 40; 
            this.lc1 = (this.targetWidth / 5) + 40; 
            this.lc2 = (2 * (this.targetWidth / 5)) + 40; 
            this.la = (3 * (this.targetWidth / 5)) + 40; 
            this.le = 40 + (this.targetWidth / 5);           
        }

        /// <summary>
        /// Puts the target two cells from the left and one cell plus 30 from the top: 2×180 = 360
        /// and 30+160 = 190.
        /// </summary>
        public void CalculateTarget_Position()
        {
            this.TargetLeft = 2 * this.BoxWidth;
            this.TargetTop = 30 + this.BoxHeight;
        }

        /// <summary>
        /// Order matters here. The driver gets its id and position first, because the line points
        /// are computed from the driver's new Xposition and Yposition. For COM1 and COM2 drivers,
        /// the top calculation also updates the matching LastCom*DriverTop.
        /// </summary>
        public ConnectionModel CreateConnection(int availableId, DriverModel driver)
        {
            ConnectionModel connection = new ConnectionModel();

            driver.ConnectionId = availableId;
            driver.Xposition = this.GetDriver_LeftPosition(driver);
            driver.Yposition = this.GetDriver_TopPosition(availableId, driver);

            connection.Id = availableId;
            connection.ConnectionType = driver.PortType;
            connection.ConnectionPoints = this.GetDriverConnectionPoints(driver);
            connection.DeviceObjectType = DeviceType.Connection;

            return connection;
        }

        /// <summary>
        /// Additional-port drivers share the COM column: 360 − 140 = 220.
        /// </summary>
        public double GetAdditionalPortDriver_LeftPosition()
        {
            return this.TargetLeft - this.Hc;
        }

        /// <summary>
        /// When only COM1 has been placed, stacks below it (after a COM1 top of 350, id 1 gives 350
        /// + 160 = 510). When neither COM port has been placed, starts at row 350. In every other
        /// case, stacks below the last COM2 driver.
        /// </summary>
        public double GetAdditionalPortDriver_TopPosition(int connectionId)
        {
            bool lastCom1DriverTopCheck = LastCom1DriverTop.Equals(default(double));
            bool lastCom2DriverTopCheck = LastCom2DriverTop.Equals(default(double));

            if (lastCom2DriverTopCheck == true && lastCom1DriverTopCheck == false)
            {
                return (LastCom1DriverTop + connectionId * Vdd);
            }
            if (lastCom2DriverTopCheck == true && lastCom1DriverTopCheck == true)
            {
                return this.TargetTop + this.Vtd + (connectionId - 1) * Vdd;
            }
            else
                return (LastCom2DriverTop + connectionId * Vdd);
        }

        public double GetCom1Driver_LeftPosition()
        {
            return this.TargetLeft - this.Hc;
        }

        /// <summary>
        /// Id 1 lands at 190 + 160 = 350 and each further id adds 160. The result is stored for the
        /// COM2 and additional-port layouts.
        /// </summary>
        public double GetCom1Driver_TopPosition(int com1ConnectionId)
        {
            LastCom1DriverTop = this.TargetTop + this.Vtd + (com1ConnectionId - 1) * this.Vdd;
            return LastCom1DriverTop;
        }

        public double GetCom2Driver_LeftPosition()
        {
            return this.TargetLeft - this.Hc;
        }

        /// <summary>
        /// With no COM1 driver placed, COM2 uses the rows COM1 would use. Otherwise it goes id rows
        /// below the last COM1 top, so id 1 after a COM1 top of 350 gives 510.
        /// </summary>
        public double GetCom2Driver_TopPosition(int connectionId)
        {
            if (Equals(LastCom1DriverTop, 0d))
            {
                LastCom2DriverTop = this.TargetTop + this.Vtd + (connectionId - 1) * this.Vdd;
            }
            else
                LastCom2DriverTop = LastCom1DriverTop + connectionId * this.Vdd;
            return LastCom2DriverTop;
        }

        /// <summary>
        /// Builds a three-point line: from the driver's right edge at mid-height, across to a
        /// port-specific x, then up to the target's bottom edge. A COM1 driver at (220,350) gives
        /// (320,400), (380,400), (380,290). COM2 and other ports use offsets of 80 and 100, which
        /// keeps their vertical runs apart under the target.
        /// </summary>
        public PointCollection GetComDriver_ConnectionPoints(DriverModel driver)
        {
            PointCollection points = new PointCollection();

            double dx1 = driver.Xposition + this.ObjectWidth;
            double dy1 = driver.Yposition + this.ObjectHeight / 2.0;

            double cpx = 0.0;

            switch (driver.PortType)
            {
                case ConnectionPortType.COM1:
                    cpx = dx1 + lc1;
                    break;
                case ConnectionPortType.COM2:
                    cpx = dx1 + lc2;
                    break;
                default:
                    cpx = dx1 + la;
                    break;
            }
            double cpy = dy1;

            double tx2 = cpx;
            double ty2 = this.TargetTop + this.targetHeight;

            points.Add(new Point(dx1, dy1));
            points.Add(new Point(cpx, cpy));
            points.Add(new Point(tx2, ty2));

            return points;
        }

        /// <summary>
        /// The id is the lowest free slot among existing connections of the driver's port type, so
        /// drivers of different port types can share an id.
        /// </summary>
        public ConnectionModel GetDriverConnection<T>(List<T> drawObjects, DriverModel driver) where T : IDrawObject
        {
            int availableId = PositionAndConnectionManager.GetIds(drawObjects, Defines.MaxDriverCount, driver.PortType);

            return this.CreateConnection(availableId, driver);
        }

        /// <summary>
        /// The line runs from the driver's left edge at mid-height, 60 units left, then up to the
        /// target's bottom edge; a driver at (500,350) gives (500,400), (440,400), (440,290).
        /// </summary>
        public PointCollection GetEthernetDriver_ConnectionPoints(IDrawObject driver)
        {
            PointCollection points = new PointCollection();

            double dx1 = driver.Xposition;
            double dy1 = driver.Yposition + this.ObjectHeight / 2.0;

            double cpx = driver.Xposition - this.le;
            double cpy = dy1;

            double tx2 = cpx;
            double ty2 = this.TargetTop + this.targetHeight;

            points.Add(new Point(dx1, dy1));
            points.Add(new Point(cpx, cpy));
            points.Add(new Point(tx2, ty2));

            return points;
        }

        public double GetEthernetDriver_LeftPosition()
        {
            return this.TargetLeft + this.He;
        }

        /// <summary>
        /// Ethernet rows start at 350 and step 160 per id, regardless of the COM state.
        /// </summary>
        public double GetEthernetDriver_TopPosition(int ethernetConnectionId)
        {
            return this.TargetTop + this.Vtd + (ethernetConnectionId - 1) * this.Vdd;
        }

        /// <summary>
        /// Drivers whose port type has no layout of its own stack at x 40, starting from y 30.
        /// </summary>
        public double GetInvalidPortDriver_LeftPosition()
        {
            return 40;
        }

        public double GetInvalidPortDriver_TopPosition(int connectionId)
        {
            return 30 + (connectionId - 1) * this.Vdd;
        }

        /// <summary>
        /// The OPC connection gets id -2, outside the 1-based driver id range. Its line runs
        /// vertically from the target's top middle (410,190) up to (410,130).
        /// </summary>
        public ConnectionModel GetOpc_Connection(IDrawObject selectedClientModel)
        {
            ConnectionModel connection = new ConnectionModel();
            connection.Id = -2;
            connection.ConnectionType = ConnectionPortType.Opc;
            connection.DeviceObjectType = DeviceType.Connection;
            connection.ConnectionPoints = this.GetOpcConnectionPoints(selectedClientModel);

            return connection;
        }

        public double GetOpc_LeftPosition()
        {
            return this.TargetLeft;
        }

        /// <summary>
        /// Places the OPC client one cell above the target at 190 − 160 = 30, so its bottom edge at
        /// 130 meets the end of the OPC line.
        /// </summary>
        public double GetOpc_TopPosition(int com1ConnectionId)
        {
            return this.TargetTop - (PositionAndConnectionManager.SpaceY + this.ObjectHeight);
        }


        /// <summary>
        /// Four-point line: from the driver's left edge, 40 units left, up to the target's
        /// mid-height, then left to the target's right edge. A driver at (680,350) gives (680,400),
        /// (640,400), (640,240), (460,240).
        /// </summary>
        public PointCollection GetUsbDriver_ConnectionPoints(IDrawObject driver)
        {
            PointCollection points = new PointCollection();

            double dx1 = driver.Xposition;
            double dy1 = driver.Yposition + this.ObjectHeight / 2.0;

            double cpx = driver.Xposition - this.lu;
            double cpy = dy1;

            double tx2 = cpx;
            double ty2 = this.TargetTop + this.targetHeight / 2;

            double tx3 = TargetLeft + targetWidth;
            double ty3 = ty2;

            points.Add(new Point(dx1, dy1));
            points.Add(new Point(cpx, cpy));
            points.Add(new Point(tx2, ty2));
            points.Add(new Point(tx3, ty3));

            return points;
        }

        /// <summary>
        /// The USB column sits one cell to the right of the Ethernet column: 360 + 320 = 680.
        /// </summary>
        public double GetUsbDriver_LeftPosition()
        {
            return this.TargetLeft + this.Hu;
        }

        public double GetUsbDriver_TopPosition(int usbConnectionId)
        {
            // USB rows use the same 350-plus-160-per-id steps as Ethernet.
            return this.TargetTop + this.Vtd + (usbConnectionId - 1) * this.Vdd;
        }

        /// <summary>
        /// Recomputes a driver's position for a given id without creating a connection, and records
        /// the new top for COM1 and COM2 drivers.
        /// </summary>
        public void UpdateDriverLocationForId(DriverModel driver, int availableId)
        {
            driver.Xposition = this.GetDriver_LeftPosition(driver);
            driver.Yposition = this.GetDriver_TopPosition(availableId, driver);

            if (driver.PortType == ConnectionPortType.COM1)
            {
                this.LastCom1DriverTop = driver.Yposition;
            }

            if (driver.PortType == ConnectionPortType.COM2)
            {
                this.LastCom2DriverTop = driver.Yposition;
            }
        }


        /// <summary>
        /// Passes the caller's property name, so the COM top setters notify bindings under their
        /// own names.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the lowest number in 1..maxCount not yet used; for example, ids {1,3} give 2.
        /// Once the list holds maxCount entries, it returns 0.
        /// </summary>
        private static int GetAvailableId(IEnumerable<int> ids, int maxCount)
        {
            if (ids.Count() < maxCount)
            {
                return Enumerable.Range(1, maxCount).Except(ids).First();
            }

            return 0;
        }

        /// <summary>
        /// Collects ids only from ConnectionModel entries of the requested port type; drivers and
        /// other draw objects in the list are ignored.
        /// </summary>
        private static int GetIds<T>(List<T> drawObjects, int maxCount, ConnectionPortType connectionType) where T : IDrawObject
        {
            var idList = new List<int>();

            List<T> connections = drawObjects.FindAll(x => x is ConnectionModel && (x as ConnectionModel).ConnectionType == connectionType);

            if (connections.Count > 0)
            {
                foreach (T connection in connections)
                {
                    idList.Add(connection.Id);
                }
            }

            return PositionAndConnectionManager.GetAvailableId(idList, maxCount);
        }

        /// <summary>
        /// Port types without a case of their own, such as Opc, fall back to the column used for
        /// invalid ports.
        /// </summary>
        private double GetDriver_LeftPosition(DriverModel driver)
        {
            double result = 0.0;

            switch (driver.PortType)
            {
                case ConnectionPortType.AdditionalPort:
                    result = GetAdditionalPortDriver_LeftPosition();
                    break;
                case ConnectionPortType.COM1:
                    result = GetCom1Driver_LeftPosition();
                    break;
                case ConnectionPortType.COM2:
                    result = GetCom2Driver_LeftPosition();
                    break;
                case ConnectionPortType.Ethernet:
                    result = GetEthernetDriver_LeftPosition();
                    break;
                case ConnectionPortType.USB:
                    result = GetUsbDriver_LeftPosition();
                    break;
                default:
                    result = GetInvalidPortDriver_LeftPosition();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Uses the same dispatch as the left position, and the COM1 and COM2 branches also update
        /// the shared last-top state.
        /// </summary>
        private double GetDriver_TopPosition(int availableId, DriverModel driver)
        {
            double result = 0.0;

            switch (driver.PortType)
            {
                case ConnectionPortType.AdditionalPort:
                    result = GetAdditionalPortDriver_TopPosition(availableId);
                    break;
                case ConnectionPortType.COM1:
                    result = GetCom1Driver_TopPosition(availableId);
                    break;
                case ConnectionPortType.COM2:
                    result = GetCom2Driver_TopPosition(availableId);
                    break;
                case ConnectionPortType.Ethernet:
                    result = GetEthernetDriver_TopPosition(availableId);
                    break;
                case ConnectionPortType.USB:
                    result = GetUsbDriver_TopPosition(availableId);
                    break;
                default:
                    result = GetInvalidPortDriver_TopPosition(availableId);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns null for port types other than COM1, COM2, AdditionalPort, Ethernet and USB, so
        /// a connection built for them has no points.
        /// </summary>
        private PointCollection GetDriverConnectionPoints(DriverModel driver)
        {
            PointCollection result = null;

            switch (driver.PortType)
            {
                case ConnectionPortType.COM2:
                case ConnectionPortType.COM1:
                case ConnectionPortType.AdditionalPort:
                    result = GetComDriver_ConnectionPoints(driver);
                    break;
                case ConnectionPortType.Ethernet:
                    result = GetEthernetDriver_ConnectionPoints(driver);
                    break;
                case ConnectionPortType.USB:
                    result = GetUsbDriver_ConnectionPoints(driver);
                    break;
            }

            return result;
        }

        private PointCollection GetOpcConnectionPoints(IDrawObject selectedClientModel)
        {
            PointCollection points = new PointCollection();

            double tx1 = this.TargetLeft + this.targetWidth / 2;
            double ty1 = this.TargetTop;

            double tx2 = tx1;
            double ty2 = this.TargetTop - PositionAndConnectionManager.SpaceY;

            points.Add(new Point(tx1, ty1));
            points.Add(new Point(tx2, ty2));

            return points;
        }

    }
}
