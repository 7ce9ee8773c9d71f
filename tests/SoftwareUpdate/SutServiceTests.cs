/*
 * Exercise the usage-tracking service implementation over a DataManager rooted in a temporary
 * folder. Counters are summed and kept across a save and a reload, and a WCF net.tcp client
 * reaches a hosted instance. Unknown values come back with a not-found marker, a data file holding
 * other types is not loaded, and a failed upload leaves the stored values in place. xUnit makes a
 * new instance per test, so each test gets its own folder, which Dispose removes.
 */
namespace Bellero.Tests.SoftwareUpdate
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using System.Runtime.Serialization.Formatters.Binary;
    using JaldeMex.SutBrick;
    using JaldeMex.SutContracts;
    using JaldeMex.SutService;
    using Xunit;

    public class SutServiceTests : IDisposable
    {
        /// <summary>
        /// One group selector shared by all tests; isolation comes from the per-instance folder,
        /// not from the group.
        /// </summary>
        private static readonly GroupSelector Group =
            new GroupSelector(new Guid("{5F8E992A-9492-471C-A412-684A0CAFAE44}"), "1.0.0", "SesuUsageTracking");

        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "SutServiceTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // A test may never create the folder, so it is checked before the recursive delete.
            if (Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }
        }

        [Fact]
        public void CountedRequestsAreAnsweredAndSurviveARestart()
        {
            var before = new DataManager(_dataFolder);
            var service = new SutServiceImpl(before);
            // Increments add up: 1.0 plus 2.5 gives the 3.5 asserted below.
            service.IncreaseProductCounter(Group, "FilterButtonPressedCounter", 1.0);
            service.IncreaseProductCounter(Group, "FilterButtonPressedCounter", 2.5);
            double counter;
            Assert.True(service.GetProductCounter(Group, "FilterButtonPressedCounter", out counter));
            Assert.Equal(3.5, counter);

            // what OnStop saves, the next OnStart loads (through the SecureSerializationBinder)
            before.SaveBeforeShutdown();
            // A fresh DataManager on the same folder reads the saved file in LoadPersistentData,
            // and a new service over it reads the counter.
            var after = new DataManager(_dataFolder);
            after.LoadPersistentData();
            Assert.True(new SutServiceImpl(after).GetProductCounter(Group, "FilterButtonPressedCounter", out counter));
            Assert.Equal(3.5, counter);
        }

        [Fact]
        public void TheUpdateWindowsClientReachesTheService()
        {
            // Listening on port 0 lets the OS pick a free port. The listener is stopped at once so
            // the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "net.tcp://127.0.0.1:" + port + "/SutService";
            var service = new SutServiceImpl(new DataManager(_dataFolder));
            // The host is given the instance itself, so the client's call lands on the same object
            // that is read after the host closes.
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(ISutService), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            try
            {
                var client = new SutConnect(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));

                Assert.True(client.IncreaseProductCounter(Group, "FilterButtonPressedCounter", 2.0));
            }
            finally
            {
                // Closing in finally frees the port even when the client call fails.
                host.Close();
            }
            double counter;
            Assert.True(service.GetProductCounter(Group, "FilterButtonPressedCounter", out counter));
            Assert.Equal(2.0, counter);
        }

        [Fact]
        public void UnknownValuesAreAnsweredWithNotFound()
        {
            var service = new SutServiceImpl(new DataManager(_dataFolder));
            string characteristic;
            // A missing value comes back as false, with not_found rather than null in the out
            // parameter.
            Assert.False(service.GetApplicationCharacteristic(Group, "app1", "color", out characteristic));
            Assert.Equal("not_found", characteristic);
        }

        [Fact]
        public void ADataFileWithAForeignTypeIsNotLoaded()
        {
            var data = new DataManager(_dataFolder);
            Directory.CreateDirectory(_dataFolder);
            // The data file at DataFilePath is written by hand with an ArrayList holding a Uri.
            // Loading it is expected to leave zero groups rather than throw.
            using (var stream = File.Create(data.DataFilePath))
            {
                new BinaryFormatter().Serialize(stream, new System.Collections.ArrayList { new Uri("http://localhost/") });
            }

            data.LoadPersistentData();

            Assert.Equal(0, data.NumberOfGroups);
        }

        [Fact]
        public void UploadFailsWhenTheServerRefusesAndKeepsTheData()
        {
            var data = new DataManager(_dataFolder);
            var service = new SutServiceImpl(data);
            service.SetProductValue(Group, "Language", "de");

            // UploadAllData returns false here, and the value set before the upload must still be
            // readable afterwards.
            Assert.False(data.UploadAllData());

            string language;
            Assert.True(service.GetProductValue(Group, "Language", out language));
            Assert.Equal("de", language);
        }
    }
}
