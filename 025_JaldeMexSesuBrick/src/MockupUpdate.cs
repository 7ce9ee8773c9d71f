using System;
using System.Collections.ObjectModel;

namespace JaldeMex.SesuBrick
{
    /// <summary>
    /// The updates SesuConnect returns when the ServerURL registry value is MOCKUP: one normal update
    /// of the asked product and version, that needs no download, so the update windows can be tried
    /// without a server.
    /// </summary>
    public class MockupUpdate : BaseUpdate, ISesuUpdate
    {
        private MockupUpdate(Guid productCode, string productVersion)
        {
            Id = "MOCKUP_" + productCode.ToString("B").ToUpper() + "_" + productVersion;
            Title = "Mockup update for version " + productVersion;
            Description = "Mockup update, ServerURL is " + Constants.FncUrlRegistryContentForMockup;
            ProductName = productCode == Constants.ProductCodeUnitTestProduct1
                ? Constants.ProductNameUnitTestProduct1
                : productCode.ToString("B").ToUpper();
            ProductVersion = productVersion;
        }

        public string Id { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public SeverityType Severity { get { return SeverityType.Normal; } }
        public string ProductName { get; private set; }
        public string ProductVersion { get; private set; }
        public UpdateType UpdateType { get { return UpdateType.Virtual; } }
        public long DownloadSize { get { return 0; } }

        public static Collection<ISesuUpdate> GetUpdates(Guid productCode, string productVersion)
        {
            Logger.Info("MockupUpdate.GetUpdates: productCode=" + productCode + ", productVersion=" + productVersion);
            return new Collection<ISesuUpdate> { new MockupUpdate(productCode, productVersion) };
        }
    }
}
