/*
 * Routes this application's usage counting through the SutBrick library. A static constructor
 * builds one GroupSelector from the product code, the version string and the group name, creates
 * the shared SutConnect, and points the library's four log levels at Global.Log.
 * InitializeProductCounters then reports the filter-button counter through those two shared
 * objects. Any static access to the class runs the constructor first, so both objects exist before
 * they are read.
 */
using System;
using System.Linq;
using JaldeMex.SutBrick;
using JaldeMex.SutContracts;
using JaldeMex.SesuBrick;

namespace JaldeMex.SoftwareUpdate
{
    public static class DataCollectorSut
    {
        private const string GroupName = "SesuUsageTracking";

        private static readonly Guid ProductCode;
        private static readonly string ProductVersion;

        public static readonly string FilterButtonPressedCounter;

        /// <summary>
        /// Assigns ProductCode and ProductVersion before constructing the GroupSelector, which is
        /// built from them; swapping these steps would pass their unset defaults instead.
        /// </summary>
        static DataCollectorSut()
        {
            ProductCode = JaldeMex.SesuBrick.Constants.ProductCodeSesu;
            ProductVersion = Global.GetSesuVersionForProfileUpload();
            FilterButtonPressedCounter = "FilterButtonPressedCounter";

            _groupSelector = new GroupSelector(ProductCode, ProductVersion, GroupName);
            _sutConnect = new SutConnect();
            Logger.FatalLogger = FatalLogMessage;
            Logger.ErrorLogger = ErrorLogMessage;
            Logger.WarnLogger = WarnLogMessage;
            Logger.InfoLogger = InfoLogMessage;
        }

        public static void InitializeProductCounters()
        {
            // Passes 0.0 as the amount, under the shared group selector and the counter name set
            // in the static constructor.
            SutConnect.IncreaseProductCounter(GroupSelector, DataCollectorSut.FilterButtonPressedCounter, 0.0);
        }

        private static GroupSelector _groupSelector;
        public static GroupSelector GroupSelector
        {
            get
            {
                return _groupSelector;
            }
            private set
            {
                _groupSelector = value;
            }
        }

        private static SutConnect _sutConnect;
        public static SutConnect SutConnect
        {
            get
            {
                return _sutConnect;
            }
            private set
            {
                _sutConnect = value;
            }
        }

        /// <summary>
        /// Each of the four handlers prefixes the library's text with "from SutBrick: " so its
        /// entries can be told apart in the shared log.
        /// </summary>
        private static void FatalLogMessage(string message)
        {
            Global.Log.Fatal("from SutBrick: " + message);
        }

        private static void ErrorLogMessage(string message)
        {
            Global.Log.Error("from SutBrick: " + message);
        }

        private static void WarnLogMessage(string message)
        {
            Global.Log.Warn("from SutBrick: " + message);
        }

        private static void InfoLogMessage(string message)
        {
            Global.Log.Info("from SutBrick: " + message);
        }

    }
}
